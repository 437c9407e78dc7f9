using UnityEngine;

/// <summary>
/// The sheriff: patrols like every enemy and, while alive and on screen, shoots its red bubble at the
/// player, one at a time.
/// </summary>
public class CShooterEnemy : CBaseEnemy
{
    [SerializeField]
    private GameObject m_BubblePrefab;

    private const float mk_flBubbleSpeed = 0.3f; // modyfikator prędkości bubbla.

    public override void FixedUpdate()
    {
        base.FixedUpdate();

        if (m_iHealth <= 0 || !m_bCanShoot)
            return;

        var player = GameObject.FindGameObjectWithTag("Player");
        if (!player)
            return;

        // strzelaj tylko wtedy gdy gracz może go zobaczyć.
        Vector3 viewportPos = Camera.main.WorldToViewportPoint(transform.position);
        if (viewportPos.x < 0f || viewportPos.x > 1f || viewportPos.y < 0f || viewportPos.y > 1f)
            return;

        // The next shot comes m_flShootCooldown after this bubble pops (OnBubbleDestroyed).
        m_bCanShoot = false;
        var bubbleProjectile = Instantiate(m_BubblePrefab).GetComponent<CBubbleProjectile>();
        bubbleProjectile.SetOwnedByEnemy(true);
        bubbleProjectile.ShootProjectile(this, player.transform.position, mk_flBubbleSpeed);
    }
}
