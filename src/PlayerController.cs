using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The player: walks on the arrow keys, jumps on Space while standing on something and shoots its
/// bubble on X in the facing direction, one bubble out at a time.
/// </summary>
public class PlayerController : CBaseCharacter
{
    public float m_flMoveSpeed = 5.0f;
    public float m_flJumpForce = 7.0f;

    [SerializeField]
    private GameObject m_BubblePrefab;

    // kierunek patrzenia: 1 w prawo, -1 w lewo.
    private float m_flFacing = 1.0f;

    private void Update()
    {
        // martwy albo zapauzowany gracz nie steruje.
        if (m_iHealth <= 0 || Time.timeScale == 0.0f)
            return;

        float flMove = 0.0f;
        if (Input.GetKey(KeyCode.LeftArrow))
            flMove -= 1.0f;
        if (Input.GetKey(KeyCode.RightArrow))
            flMove += 1.0f;
        if (flMove != 0.0f)
            m_flFacing = flMove;

        m_Rigidbody.linearVelocity = new Vector2(flMove * m_flMoveSpeed, m_Rigidbody.linearVelocity.y);

        // skacze tylko stojąc na czymś (bez prędkości w pionie).
        if (Input.GetKeyDown(KeyCode.Space) && Mathf.Abs(m_Rigidbody.linearVelocity.y) < 0.001f)
        {
            m_Rigidbody.AddForce(Vector2.up * m_flJumpForce, ForceMode2D.Impulse);
        }

        // The next shot comes m_flShootCooldown after this bubble pops (OnBubbleDestroyed).
        if (Input.GetKeyDown(KeyCode.X) && m_bCanShoot)
        {
            m_bCanShoot = false;
            var bubbleProjectile = Instantiate(m_BubblePrefab).GetComponent<CBubbleProjectile>();
            bubbleProjectile.ShootProjectile(this, (Vector2)transform.position + Vector2.right * m_flFacing);
        }
    }

    /// <summary>
    /// Called when the player's bubble kills the boss: back to the main menu as OnQuitToMenu does,
    /// without its pause toggle.
    /// </summary>
    public void Win()
    {
        print(gameObject.name + " wygrał!");
        SceneManager.LoadScene("MainMenu");
        // the manager, with the player and camera under it; the main menu scene supplies its own.
        Destroy(transform.parent.gameObject);
    }
}
