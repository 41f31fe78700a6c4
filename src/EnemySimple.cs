/*
 * Enemy that adds nothing and keeps all BaseEnemy behaviour.
 */
using UnityEngine;
public class EnemySimple : BaseEnemy
{

}
