using UnityEngine;

/// <summary>
/// Enemies patrol between two offsets measured from where they spawned.
/// </summary>
public class CBaseEnemy : CBaseCharacter
{
    public float m_flMoveSpeed = 1.0f;
    public bool m_bAutomaticMove = true;

    public Vector2 m_vecInitialPos;
    public Vector2 m_vecFinalPos;

    private Vector2 m_vecStartingPos;

    public override void Start()
    {
        base.Start();

        m_vecStartingPos = transform.position;

        // set tag on all objects to enemy and enable collider detection
        this.gameObject.tag = "Enemy";
        // Layer 6 is the one the boss's ground raycast and the bubble collider mask both leave
        // out.
        this.gameObject.layer = 6; 
    }

    public virtual void FixedUpdate()
    {
        if(m_bAutomaticMove)
        {
            Move();
        }
    }

    /// <summary>
    /// PingPong over 0..1 at m_flMoveSpeed, e.g. speed 1 makes one leg last one second and a round
    /// trip two.
    /// </summary>
    public virtual void Move()
    {
        // nie �yje, nie ma co 'ruszy�'
        if(m_iHealth <= 0) { return; }

        // move back and forth between both offsets from the starting position at the given speed.
        m_Rigidbody.MovePosition(Vector2.Lerp(m_vecInitialPos + m_vecStartingPos, m_vecFinalPos + m_vecStartingPos, Mathf.PingPong(Time.time * m_flMoveSpeed, 1.0f)));
    }
}
