using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// The boss walks for three seconds, fires a volley at the player while on screen, jumps, and waits
/// to land before the next cycle.
/// </summary>
public class CBossEnemy : CBaseEnemy
{
    [SerializeField]
    private GameObject m_BubblePrefab;

    private bool m_bPreparingToShoot = false; // do poruszania si�

    private bool m_bIsShooting = false; // zobrazuj stan wystrza�u.

    private const float mk_flInaccuracyRange = 1.5f; // zakres 'niedok�adno�ci', wystrzelane pociski nie trafi� w gracza, ale w jego jaki� x wok� niego.
    private const uint mk_uiBubblesToShoot = 5u; // liczba bubbli kt�re wystzeli.

    private const float mk_flJumpForce = 40.0f; // si�a skoku

    /// <summary>
    /// The two flags make sure only one PerformActions coroutine runs at a time.
    /// </summary>
    public override void FixedUpdate()
    {
        base.FixedUpdate();

        // Loop po os� y - co pewien czas, wystrzel bubble w kierunku gracza.
        if(m_iHealth > 0 && !m_bIsShooting && !m_bPreparingToShoot)
        {
            StartCoroutine(PerformActions());
        }
    }
    private IEnumerator PerformActions()
    {
        // nie potrzebujemy wsp�dzielonych zasob�w, mo�emy tu u�a�atwi� sobie robot�.
        m_bPreparingToShoot = true;

        // porusz si� w apartym miejscu przez okr�g�y czas.
        float flWaitTime = 3.0f;
        float flElapsedTime = 0f;

        while (flElapsedTime < flWaitTime)
        {
            Move();
            flElapsedTime += Time.deltaTime;
            yield return null;
        }

        m_bIsShooting = true;
        // Horizontal movement stops once the volley phase starts.
        m_Rigidbody.linearVelocity = Vector2.zero;

        // strzelaj tylko wtedy gdy jj mo�esz zobaczy�.
        Vector3 viewportPos = Camera.main.WorldToViewportPoint(transform.position);
        // Fires only while the boss is inside the main camera's viewport (0..1 on both axes).
        if (viewportPos.x >= 0f && viewportPos.x <= 1f && viewportPos.y >= 0f && viewportPos.y <= 1f)
        {
            // strzel kilkoma bubblami (mk_uiBubblesToShoot)
            uint uiBubblesShot = 0;
            while (uiBubblesShot < mk_uiBubblesToShoot)
            {
                if (m_iHealth > 0)
                {
                    var player = GameObject.FindGameObjectWithTag("Player");
                    if (!player) { break; }

                    var bubbleProjectile = Instantiate(m_BubblePrefab).GetComponent<CBubbleProjectile>();
                    if (!bubbleProjectile) { break; }

                    // ustaw �e nie wystrzelony przez gracza - tylko przez enemies.
                    bubbleProjectile.SetOwnedByEnemy(true);

                    // The target is read again for each bubble, so the volley follows a moving
                    // player.
                    var vecFinalPos = player.transform.position;

                    // ka�dy z bubbli traci r�wnie� czasem lock na graczu, wi�c trzeba oblicza� jego pozycj� na nowo.
                    vecFinalPos.x += UnityEngine.Random.Range(-mk_flInaccuracyRange, mk_flInaccuracyRange);
                    vecFinalPos.y += UnityEngine.Random.Range(-mk_flInaccuracyRange, mk_flInaccuracyRange);

                    // The inaccuracy constant also sets the pop time, so boss bubbles last 1.5 s
                    // after they stop.
                    bubbleProjectile.OverridePopTime(mk_flInaccuracyRange);
                    bubbleProjectile.ShootProjectile(this, vecFinalPos, UnityEngine.Random.Range(0.4f, 0.5f));

                    ++uiBubblesShot;

                    yield return new WaitForSeconds(0.5f);
                }
                else
                {
                    // Dying mid-volley ends the coroutine, leaving both flags true, so no new
                    // cycle starts.
                    yield break; // zerwij ca�� operacj� wystrza�u, umar�em.
                }
            }
        }

        // skocz w g�re, bez wzgl�du czy mnie widzi gracz, albowiem powinien g��wny boss lata� jakby 'po zasi�gu'.
        if (m_Rigidbody)
        {
            // Impulse of 40 upward happens even when off screen.
            m_Rigidbody.AddForce(Vector2.up * mk_flJumpForce, ForceMode2D.Impulse);
        }

        // odczekaj kr�tk� ilo��.
        yield return new WaitForSeconds(0.5f);

        // poczekaj a� wyl�duje na czym�.
        yield return new WaitUntil(() =>
        {
            // everything except the enemy layer.
            if (Physics2D.Raycast(transform.position, Vector2.down, 4.0f, ~(1 << 6)))
            {
                // Landed once a ray reaches within 4 units below, ignoring the enemy layer so the
                // boss does not hit its own collider.
                return true;
            }
            else
            {
                return false;
            }
        });

        m_bIsShooting = false;
        m_bPreparingToShoot = false;
    }

    public override void OnTakeDamage(DamageInfo stDamageInfo)
    {
        base.OnTakeDamage(stDamageInfo);

        // Only a killing blow from the player wins the game.
        if (m_iHealth <= 0 && stDamageInfo.m_Attacker is PlayerController)
        {
            ((PlayerController)stDamageInfo.m_Attacker).Win();
        }
    }
}
