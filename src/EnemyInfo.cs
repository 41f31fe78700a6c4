/*
 * Per-enemy settings: the ID used to instantiate it, and a fixed-in-world flag.
 */
using UnityEngine;

public class EnemyInfo : MonoBehaviour
{
    public bool FixInWorld = false;
    public int EnemyID;
}
