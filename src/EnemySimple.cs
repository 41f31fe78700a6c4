/*
 * Enemy that adds nothing and keeps all BaseEnemy behaviour.
 */
public class EnemySimple : BaseEnemy
{

}
