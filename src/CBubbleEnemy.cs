/*
 * Enemy that adds nothing of its own: it uses the base enemy's start-up, fixed-step movement and
 * back-and-forth path as they are.
 */
using UnityEngine;

public class CBubbleEnemy : CBaseEnemy
{

    public override void Start()
    {
        base.Start();
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    public override void Move() 
    { 
        base.Move();

    }
}
