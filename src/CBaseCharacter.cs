using System.Collections;
using UnityEngine;

/// <summary>
/// Shared health, shoot cooldown and bubble damage handling for the player and every enemy.
/// </summary>
public class CBaseCharacter : MonoBehaviour
{
    public int m_iHealth = 100;
    public int m_iMaxHealth = 100;
    public bool m_bCanShoot = true;
    public float m_flShootCooldown = 1.5f;

    public Rigidbody2D m_Rigidbody;
    public Collider2D m_Collider;

    public SpriteRenderer m_CharacterSprite;

    public virtual void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody2D>();
        m_Collider = GetComponent<Collider2D>();
    }
    /// <summary>
    /// Damage applies only to live characters hit by an object tagged "Bubble" carrying a
    /// CBubbleProjectile owned by someone else.
    /// </summary>
    public virtual void OnTriggerEnter2D(Collider2D collision)
    {
        // ju� nie �yje, nie ma co przetwarza�.
        if (m_iHealth <= 0) 
            return;

        // nie mo�e si� rani� pociskiem.
        if (collision.gameObject.tag != "Bubble")
            return;

        var bubble = collision.gameObject.GetComponent<CBubbleProjectile>();

        // nie mo�e si� rani� swoim w�asnym (celem).
        if(!bubble || bubble.m_Owner == this)
            return;

        // stw�rz struktur� do obs�ugi obra�e�.
        var stDamageInfo = new DamageInfo();

        // Damage depends on who fired and who is hit: 34 from a shooter, 20 from the boss, 75 to
        // the boss from anyone else, otherwise the victim's full max health, so one hit always
        // drops it to zero.
        if(bubble.m_Owner is CShooterEnemy) // wystrzelony przez sherifa, zadaj niskie obra�enia.
        {
            stDamageInfo.m_iDamage = 34;
        }
        else if (bubble.m_Owner is CBossEnemy) // wystrzelony przez boss'a, zadaj �rednie obra�enia.
        {
            stDamageInfo.m_iDamage = 20;
        }
        else if(this is CBossEnemy) // uderzany bubblem przez gracza.
        {
            stDamageInfo.m_iDamage = 75;
        }
        else // wystrzelony przez gracza, zadaj ogromne obra�enia.
        {
            stDamageInfo.m_iDamage = m_iMaxHealth;
        }

        stDamageInfo.m_eDamageType = DamageType.DMG_BUBBLE;
        stDamageInfo.m_Attacker = bubble.m_Owner; // autor obra�e�.
        stDamageInfo.m_Victim = this; // aktualnie przetwarzany, wi�c podlegaj�cy obra�eniom.
        stDamageInfo.m_BubbleProjectile = bubble;

        // Only a one-hit trap (not a shooter or boss shot, not the boss as victim) shrinks the
        // victim to fit inside the bubble, e.g. a bubble scale of 1.05 gives 1.0.
        if(!(bubble.m_Owner is CShooterEnemy) && !(bubble.m_Owner is CBossEnemy) && !(this is CBossEnemy))
        {
            transform.localScale = bubble.transform.localScale / 1.05f;
        }

        OnTakeDamage(stDamageInfo);
     }

    /// <summary>
    /// Called from the bubble's OnDestroy, so the owner cannot shoot again until the cooldown after
    /// its last bubble pops.
    /// </summary>
    public virtual void OnBubbleDestroyed()
    {
        StartCoroutine(ShootCooldown());
    }

    public IEnumerator ShootCooldown()
    {
        m_bCanShoot = false;

        yield return new WaitForSeconds(m_flShootCooldown);

        m_bCanShoot = true;
    }

    /// <summary>
    /// Health stays within 0..m_iMaxHealth, so overkill damage or overheal is cut off at the
    /// bounds.
    /// </summary>
    public virtual void IncrementHealth(int i)
    {
        m_iHealth = Mathf.Clamp(m_iHealth + i, 0, m_iMaxHealth);
    }

    /// <summary>
    /// m_Attacker is read for the log line, so a DamageInfo without an attacker throws here.
    /// </summary>
    public virtual void OnTakeDamage(DamageInfo stDamageInfo)
    {
        IncrementHealth(-stDamageInfo.m_iDamage);

        print(gameObject.name + " straci� " + stDamageInfo.m_iDamage.ToString() + " HP od " + stDamageInfo.m_Attacker.gameObject.name);

        // wy�wietl efekt czerwonego sprite'a je�eli mo�liwe.
        if(m_CharacterSprite)
        {
            StartCoroutine(FlashSpriteRed());
        }

        // je�eli dostar� melee, zagraj d�wi�k uderzenia.
        if (stDamageInfo.m_eDamageType == DamageType.DMG_MELEE)
        {
            var punchSound = Resources.Load<AudioClip>("sfx_punch");
            if (punchSound)
            {
                AudioSource.PlayClipAtPoint(punchSound, transform.position);
            }
        }
        else if(stDamageInfo.m_eDamageType == DamageType.DMG_BUBBLE) 
        {
            // je�eli dosta�em od sheriff'a ALBO boss'a, zniszcz bubble od razu.
            if (stDamageInfo.m_Attacker is CShooterEnemy || stDamageInfo.m_Attacker is CBossEnemy || (stDamageInfo.m_Attacker is PlayerController && this is CBossEnemy))
            {
                if (stDamageInfo.m_BubbleProjectile)
                {
                    Destroy(stDamageInfo.m_BubbleProjectile.gameObject);
                }
            }
           
        }

        // przetwarzam siebie - sprawd� czy mi si� zatrzyma�o serce.
        if (m_iHealth <= 0)
        {
            print(gameObject.name + " nie �yje");
            // nie posiadam rigidbody, a nie jestem graczem - zniszcz.
            if(!m_Rigidbody)
            {
                if (this is not PlayerController)
                {
                    Destroy(this.gameObject);
                }
                return;
            }

            // daj fizyk� je�eli posiadam moj� fizyk�.
            switch (stDamageInfo.m_eDamageType)
            {
                // Melee deaths turn off solid colliders and push the body down, then remove it
                // after three seconds.
                case DamageType.DMG_MELEE:
                    DisableSolidColliders();
                    m_Rigidbody.AddForce(Vector2.down * 5.0f, ForceMode2D.Impulse);
                    StartCoroutine(DestroyAfterDelay());
                    break;
                case DamageType.DMG_FALLOFF:
                default:
                    if (this is not PlayerController)
                    {
                        Destroy(this.gameObject);
                    }
                    break;
                case DamageType.DMG_BUBBLE:
                    // sprawd� czy nie wpe�zli�my w bubble. (przebiega w ka�dej klatce)
                    // jedyny przypadek w kt�rym to mo�emy zrobi� to jak jeste�my z gracza.
                    if (stDamageInfo.m_Attacker is not CShooterEnemy && stDamageInfo.m_Attacker is not CBossEnemy || this is CBossEnemy)
                    {
                        DisableSolidColliders();
                        StartCoroutine(HandleBubbleDamage(stDamageInfo));
                    }
                    else
                    {
                        DisableSolidColliders();
                        m_Rigidbody.AddForce(Vector2.down * 5.0f, ForceMode2D.Impulse);
                        StartCoroutine(DestroyAfterDelay());
                        break;
                    }
                   
                    break;
            }
        }
    }

    /// <summary>
    /// Triggers stay on so the object still gets trigger events; only solid colliders are turned
    /// off so the dead body falls through.
    /// </summary>
    public void DisableSolidColliders()
    {
        // wy��cz collidery nie b�d�ce triggerami, bo inaczej bez sensu aplikujemy obro�enia.
        Collider2D[] colliders = gameObject.GetComponentsInChildren<Collider2D>();

        foreach (Collider2D collider in colliders)
        {
            if (collider != null && !collider.isTrigger)
            {
                collider.enabled = false;
            }
        }
    }

    // Overlapping flashes keep the colour from before the first one and restore it when the last
    // one ends.
    private Color m_clrOldColor;
    private int m_iFlashes = 0;

    private IEnumerator FlashSpriteRed()
    {
        // zapisz kolor.
        if (m_iFlashes++ == 0)
        {
            m_clrOldColor = m_CharacterSprite.color;
        }

        // zmie� kolor sprite'a na czerwony.
        m_CharacterSprite.color = Color.red;

        yield return new WaitForSeconds(0.2f);

        // przywr� kolor sprite'a.
        if (--m_iFlashes == 0)
        {
            m_CharacterSprite.color = m_clrOldColor;
        }
    }

    private IEnumerator DestroyAfterDelay()
    {
        yield return new WaitForSeconds(3);
        if (this is not PlayerController) { Destroy(this.gameObject); }
    }

    /// <summary>
    /// Keeps the victim glued to the bubble each frame; once the bubble is destroyed the victim
    /// goes too, unless it is the player.
    /// </summary>
    private IEnumerator HandleBubbleDamage(DamageInfo stDamageInfo)
    {
        while (stDamageInfo.m_BubbleProjectile)
        {
            transform.position = stDamageInfo.m_BubbleProjectile.transform.position;
            yield return null;
        }
        if (this is not PlayerController) { Destroy(this.gameObject); }

    }
}
