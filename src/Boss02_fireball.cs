/*
 * Moves a boss fireball in a straight line at Speed, whatever MoveDirection's length.
 */
using UnityEngine;

public class Boss02_fireball : EnemyBomb
{
    [Header("boss02")]
    public Vector3 MoveDirection;

    protected override void Move(float dt)
    {
        transform.position += (MoveDirection.normalized * dt * Speed);
    }
}
