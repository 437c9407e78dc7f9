using System.Collections;
using UnityEngine;

/// <summary>
/// Moves fast toward the target, slows down, freezes after one second, then pops after m_flPopTime.
/// </summary>
public class CBubbleProjectile : MonoBehaviour
{
    public CBaseCharacter m_Owner;

    // czy gracz mo�e zabi� projectile.
    private bool m_bOwnedByEnemy = false;

    // czy mo�e przyspiesza� - jest w trakcie lotu.
    private bool flying = false;

    // pr�dko�� przyspieszania na starcie
    [SerializeField] private float m_flBaseSpeed = 6.5f;

    // rigidbody
    [SerializeField]
    private Rigidbody2D m_Rigidbody;

    // d�wi�k pop.
    [SerializeField]
    private AudioClip m_BubblePopSound;

    // collider do ignorowania kolizji
    [SerializeField]
    private Collider2D m_CollisionCollider;

    Color m_EnemyColor = Color.red;

    private float m_flPopTime = 4.0f;

    private void Start()
    {
        // ustaw komponenty.
        m_Rigidbody = GetComponent<Rigidbody2D>();
        m_BubblePopSound = Resources.Load<AudioClip>("sfx_bubblepop");

        // ignoruj UI przy raycastach.
        gameObject.layer = 7;

        // ignoruj zarowno UI jak pociski z kolizjami.
        m_CollisionCollider.excludeLayers = 200; // layers 3, 6 and 7 (8 + 64 + 128).
    }

    /// <summary>
    /// Popping always plays the sound and starts the owner's shoot cooldown.
    /// </summary>
    private void OnDestroy()
    {
        AudioSource.PlayClipAtPoint(m_BubblePopSound, transform.position);

        if (m_Owner)
        {
            m_Owner.OnBubbleDestroyed();
        }
    }

    /// <summary>
    /// Zaaplikuj pocisk z logik�.
    /// </summary>
    /// <param name="owner">W�a�ciciel tego pocisku.</param>
    /// <param name="vecTargetPos">Pozycja celu.</param>
    /// <param name="flSpeedModifier">Modyfikator pr�dko�ci pocisku na start.</param>
    public void ShootProjectile(CBaseCharacter owner, Vector2 vecTargetPos, float flSpeedModifier = 1.0f, Vector2 vecOriginPosOverride = new Vector2())
    {
        // Without an owner nothing is set up, so the bubble does not move and never pops by
        // itself.
        if(owner == null)
        {
            Debug.LogError("CBubbleProjectile::ShootProjecitle : owner jest null noobie");
            return;
        }

        // ustaw owner - zar�wno poprzez klas�, jak i grupowanie w obiektach.
        m_Owner = owner;

        // startujemy z pozycji w��a�iciela.
        if (vecOriginPosOverride != Vector2.zero)
        {
            transform.position = vecOriginPosOverride;
        }
        else
        {
            transform.position = m_Owner.transform.position;
        }

        // skorzystaj z pozycji gracza, oraz zmodyfikuj ca�� pr�dko�� na podstawie przekazanych warto�ci.
        m_Rigidbody.linearVelocity = (vecTargetPos - (Vector2)transform.position) * (m_flBaseSpeed * flSpeedModifier);

        // uniewidocznij pierwsze collision warstw.
        StartCoroutine(ReenableCollisions());

        // zacznij wytracanie pr�dko�ci.
        flying = true;
        StartCoroutine(slowDown());

        // si� zatrzymaj i ustaw fiz� na zero!
        StartCoroutine(FreezeAndPop());
    }

    public void OverridePopTime(float flNewTime)
    {
        m_flPopTime = flNewTime;
    }

    public void SetOwnedByEnemy(bool b)
    {
        m_bOwnedByEnemy = b;

        // je�eli czyj� wrogu�, zaznacz. nie trzeba robi� nic wi�cej, nie b�dzie dzia�a�o nic poza dmgiem.
        if(m_bOwnedByEnemy)
        {
            // Enemy bubbles are shown red and have their particles turned off.
            gameObject.GetComponent<SpriteRenderer>().color = m_EnemyColor;
            gameObject.GetComponentInChildren<ParticleSystem>().gameObject.SetActive(false);
        }
    }

    private IEnumerator slowDown()
    {
        while (flying)
        {
            yield return new WaitForSeconds(0.1f);
            // Every 0.1 s speed is multiplied by 0.8, so after the full second of flight only
            // about 0.8^10 ≈ 11% is left.
            m_Rigidbody.linearVelocity = m_Rigidbody.linearVelocity * 0.8f;
        }

        yield return null;
    }

    private IEnumerator ReenableCollisions()
    {
        yield return new WaitForSeconds(0.5f);
    }

    private IEnumerator FreezeAndPop()
    {
        yield return new WaitForSeconds(1.0f);

        flying = false;
        m_Rigidbody.linearVelocity = Vector2.zero;

        // bez ruchu, rotacji - ma by� opatrywany jak pancerna porcja szk�a.
        m_Rigidbody.constraints = RigidbodyConstraints2D.FreezeAll;

        yield return new WaitForSeconds(m_flPopTime);

        Destroy(this.gameObject);
    }
}
