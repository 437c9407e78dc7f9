/*
 * Plays the Game1 scene through the shared harness and checks its rules from outside: each test
 * starts from a fresh game that the constructor has already moved into Game1, then drives it with
 * typed commands or direct calls and asserts positions, health, colours, live bubbles and log
 * text. Helpers list a character's live bubbles and make unfired ones from the player's bubble
 * prefab, so shots can be set up without input. Hit fires a bubble and hands its collider straight
 * to the victim's trigger handler, then runs one frame, so a hit is tested without the bubble
 * having to fly there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test gets a new instance, so the base reset and the Play click give every test its own
/// freshly loaded level.
/// </summary>
public class GameTests : CGameTest
{
    /// <summary>
    /// Looked up once per test; Assert.False on one of them later tells that its object has been
    /// destroyed.
    /// </summary>
    private readonly PlayerController m_Player;
    private readonly CBubbleEnemy m_Enemy;
    private readonly CShooterEnemy m_Sheriff;
    private readonly CBossEnemy m_Boss;

    public GameTests()
    {
        // The wait lets the scene load finish before the lookup; Find takes the first match, or
        // null if there is none.
        Run("click OnPlay", "wait 0.1");
        (m_Player, m_Enemy, m_Sheriff, m_Boss) = (Find<PlayerController>(), Find<CBubbleEnemy>(), Find<CShooterEnemy>(), Find<CBossEnemy>());
    }

    /// <summary>
    /// Filtering on m_Owner leaves out bubbles of other shooters, and destroyed bubbles are no
    /// longer found at all.
    /// </summary>
    private static CBubbleProjectile[] Bubbles(CBaseCharacter owner) => UnityEngine.Object.FindObjectsByType<CBubbleProjectile>(FindObjectsSortMode.None).Where(b => b.m_Owner == owner).ToArray();

    /// <summary>
    /// Reads the private m_BubblePrefab by reflection, with the binding flags in CScenes.mk_Fields,
    /// and instantiates it, giving a bubble that the test aims itself.
    /// </summary>
    private static CBubbleProjectile NewBubble() => UnityEngine.Object.Instantiate((GameObject)typeof(PlayerController).GetField("m_BubblePrefab", CScenes.mk_Fields).GetValue(Find<PlayerController>())).GetComponent<CBubbleProjectile>();

    /// <summary>
    /// A bubble of the owner's touches the victim, then the frame ends.
    /// </summary>
    private static CBubbleProjectile Hit(CBaseCharacter owner, CBaseCharacter victim)
    {
        var bubble = NewBubble();
        bubble.ShootProjectile(owner, owner.transform.position);
        // Calling the trigger handler directly makes the hit happen whatever the distance; the
        // frame after it lets effects the hit set off, such as destroying the bubble, take place
        // before the caller asserts.
        victim.OnTriggerEnter2D(bubble.GetComponent<Collider2D>());
        Engine.Frame();
        return bubble;
    }

    [Fact]
    public void PlayerWalksJumpsAndShootsOneBubbleAtATime()
    {
        Run("hold RightArrow 1");
        Assert.InRange(m_Player.transform.position.x, 4.8f, 5.2f);
        Run("key Space", "wait 0.3");
        Assert.True(m_Player.transform.position.y > 1.0f);
        Run("wait 2");
        // Two more seconds are enough to land back at the resting height of 0.5.
        Assert.Equal(0.5f, m_Player.transform.position.y, 2);

        // The second press is refused while the first bubble lives; the press at 5.5 s is refused
        // although that bubble is gone by then, and the one at 6.7 s is accepted, so the shot
        // delay ends between those times.
        Run("key X", "key X");
        Assert.Single(Bubbles(m_Player));
        Run("wait 5.5");
        Assert.Empty(Bubbles(m_Player));
        Run("key X");
        Assert.Empty(Bubbles(m_Player));
        Run("wait 1.2", "key X");
        Assert.Single(Bubbles(m_Player));
    }

    [Fact]
    public void BubbleSlowsFreezesAndPopsWithItsSound()
    {
        Run("key X");
        var bubble = Bubbles(m_Player)[0];
        var body = bubble.GetComponent<Rigidbody2D>();
        Run("wait 0.5");
        // The bounds are 6.5 × 0.8⁶ ≈ 1.70 and 6.5 × 0.8⁴ ≈ 2.66: half a second in, the x speed
        // from a start of 6.5 has been cut by a factor of 0.8 between four and six times.
        Assert.InRange(body.linearVelocity.x, 6.5f * 0.8f * 0.8f * 0.8f * 0.8f * 0.8f * 0.8f, 6.5f * 0.8f * 0.8f * 0.8f * 0.8f);
        Run("wait 0.6");
        Assert.Equal((Vector2.zero, RigidbodyConstraints2D.FreezeAll), (body.linearVelocity, body.constraints));
        // The bubble still exists at 4.8 s and is gone by 5.2 s.
        Run("wait 3.7");
        Assert.True(bubble);
        Run("wait 0.4");
        Assert.False(bubble);
        Assert.Equal("sfx_bubblepop", Find<AudioSource>().clip.name);

        // from an origin override the bubble flies toward the target from that point.
        var aimed = NewBubble();
        // The direction from the origin (10, 3) to (12, 3) is +x, and the expected speed is 13,
        // twice the 6.5 a keyed shot starts with.
        aimed.ShootProjectile(m_Player, new Vector2(12.0f, 3.0f), 1.0f, new Vector2(10.0f, 3.0f));
        Assert.Equal(new Vector2(13.0f, 0.0f), aimed.GetComponent<Rigidbody2D>().linearVelocity);
    }

    [Fact]
    public void EnemyBubbleIsRedWithoutParticlesAndOneWithNoOwnerStaysPut()
    {
        // The sheriff hitting itself only serves to give a fired bubble; SetOwnedByEnemy(true)
        // must then turn it red and leave it with no ParticleSystem child.
        var bubble = Hit(m_Sheriff, m_Sheriff);
        bubble.SetOwnedByEnemy(true);
        Assert.Equal(Color.red, bubble.GetComponent<SpriteRenderer>().color);
        Assert.Null(bubble.GetComponentInChildren<ParticleSystem>());

        var stray = NewBubble();
        // With no owner the bubble still exists after 6 s, longer than the 5.2 s an owned one
        // lasts, and it logs a line containing "owner jest null".
        stray.ShootProjectile(null, Vector2.right);
        Run("wait 6");
        Assert.True(stray);
        Assert.Contains("owner jest null", m_Log.ToString());
    }

    [Fact]
    public void BubbleHitsDamageByWhoShotAndWhoIsHit()
    {
        // A sheriff bubble takes 34 (health 66) and is destroyed on the hit; a boss bubble takes
        // 20 more (66 → 46).
        Assert.False(Hit(m_Sheriff, m_Player));
        Assert.Equal(66, m_Player.m_iHealth);
        Assert.Contains("34 HP od Sheriff", m_Log.ToString());
        Assert.False(Hit(m_Boss, m_Player));
        Assert.Equal(46, m_Player.m_iHealth);
        Run("wait 0.3"); // two hits within one flash: the sprite's own colour comes back.
        Assert.Equal(Color.white, m_Player.m_CharacterSprite.color);
        // Neither the player's own bubble nor a sheriff bubble retagged Untagged changes the 46,
        // so hits are filtered by owner and by tag.
        Hit(m_Player, m_Player);
        var untagged = Hit(m_Sheriff, m_Sheriff);
        untagged.gameObject.tag = "Untagged";
        m_Player.OnTriggerEnter2D(untagged.GetComponent<Collider2D>());
        Assert.Equal(46, m_Player.m_iHealth);

        // the player's bubble traps the enemy, holds it, and it goes when the bubble pops.
        var trap = Hit(m_Player, m_Enemy);
        Assert.Equal((0, 1.0f), (m_Enemy.m_iHealth, m_Enemy.transform.localScale.x));
        Run("wait 1");
        Assert.Equal(trap.transform.position, m_Enemy.transform.position);
        Assert.True(Hit(m_Sheriff, m_Enemy)); // dead: ignored, not burst.
        Run("wait 4.5");
        Assert.False(trap || m_Enemy);

        // the boss takes 75 and bursts the player's bubble; the killing one wins the game.
        Assert.False(Hit(m_Player, m_Boss));
        // 100 − 75 leaves 25; the second player bubble takes the rest, and the win returns to
        // MainMenu with the player destroyed.
        Assert.Equal((25, 2.0f), (m_Boss.m_iHealth, m_Boss.transform.localScale.x));
        Hit(m_Player, m_Boss);
        Assert.Equal("MainMenu", Scene);
        Assert.False(m_Player);
    }

    [Fact]
    public void DeathsByMeleeWithoutABodyFallOffAndBubble()
    {
        // 500 melee damage leaves health at 0, not below it; 0.1 s later the enemy is red, the
        // punch sound is playing, its collider is off and it has dropped below y 0.
        m_Enemy.OnTakeDamage(new DamageInfo { m_iDamage = 500, m_eDamageType = DamageType.DMG_MELEE, m_Attacker = m_Player });
        Run("wait 0.1");
        Assert.Equal(0, m_Enemy.m_iHealth);
        Assert.Equal(Color.red, m_Enemy.m_CharacterSprite.color);
        Assert.Equal("sfx_punch", Find<AudioSource>().clip.name);
        Assert.False(m_Enemy.m_Collider.enabled);
        Assert.True(m_Enemy.transform.position.y < 0.0f);
        // The red is gone by 0.3 s and the object by 3.1 s.
        Run("wait 0.2");
        Assert.Equal(Color.white, m_Enemy.m_CharacterSprite.color);
        Run("wait 2.8");
        Assert.False(m_Enemy);

        Assert.Contains("BubbleEnemy nie", m_Log.ToString());

        // With no rigidbody to fall with, the 20-health sheriff is destroyed in the frame after
        // the boss's 20-damage hit.
        m_Sheriff.m_Rigidbody = null;
        m_Sheriff.m_iHealth = 20;
        Hit(m_Boss, m_Sheriff);
        Assert.False(m_Sheriff);
        // the player falls from a killing bubble, and stays.
        m_Player.m_iHealth = 20;
        Hit(m_Boss, m_Player);
        Run("wait 3.2");
        // After 3.2 s the player object still exists below y 0, while the enemy killed above was
        // gone by then.
        Assert.True(m_Player && m_Player.transform.position.y < 0.0f);

        m_Boss.OnTakeDamage(new DamageInfo { m_iDamage = 100, m_eDamageType = DamageType.DMG_FALLOFF, m_Attacker = m_Boss });
        Run("wait 0.1");
        Assert.False(m_Boss);
        // Healing 500 stops at 100, even on the player killed above.
        m_Player.IncrementHealth(500);
        Assert.Equal(100, m_Player.m_iHealth);
    }

    [Fact]
    public void EnemiesPatrolBetweenTheirOffsetsWhileAlive()
    {
        Assert.Equal(("Enemy", 6), (m_Enemy.gameObject.tag, m_Enemy.gameObject.layer));
        var xs = new List<float>();
        // Eight seconds sampled every 0.1 s; the lowest x must fall in 5..5.3 and the highest in
        // 8.7..9, so the turns happen near x 5 and x 9.
        for (int i = 0; i < 80; ++i)
        {
            Run("wait 0.1");
            xs.Add(m_Enemy.transform.position.x);
        }
        Assert.InRange(xs.Min(), 5.0f, 5.3f);
        Assert.InRange(xs.Max(), 8.7f, 9.0f);
        // Setting health to 0 directly, with no damage call, is enough to stop the patrol.
        m_Enemy.m_iHealth = 0;
        var x = m_Enemy.transform.position.x;
        Run("wait 1");
        Assert.Equal(x, m_Enemy.transform.position.x);
    }

    [Fact]
    public void SheriffShootsItsRedBubbleAtThePlayerOnceOnScreen()
    {
        Run("wait 2");
        Assert.Empty(Bubbles(m_Sheriff));
        // With the player at its start the sheriff fires nothing for 2 s; moved to (12, 0.5), the
        // player draws one red bubble within 0.1 s.
        m_Player.transform.position = new Vector3(12.0f, 0.5f, 0.0f);
        Run("wait 0.1");
        var bubble = Assert.Single(Bubbles(m_Sheriff));
        Assert.Equal(Color.red, bubble.GetComponent<SpriteRenderer>().color);
        Assert.True(bubble.GetComponent<Rigidbody2D>().linearVelocity.x < 0.0f);
    }

    [Fact]
    public void BossFiresFiveOnlyOnScreenJumpsAndStopsWhenDead()
    {
        var shot = new HashSet<CBubbleProjectile>();
        float flTop = 0.0f;
        // Runs flSeconds × 50 frames (225 for 4.5), adding each boss bubble seen to a set, so a
        // bubble is counted once however long it lives, and keeping the boss's highest y.
        void Watch(float flSeconds)
        {
            for (int i = 0; i < flSeconds * 50; ++i)
            {
                Engine.Frame();
                shot.UnionWith(Bubbles(m_Boss));
                flTop = Math.Max(flTop, m_Boss.transform.position.y);
            }
        }
        // With the player at its start, the boss fires nothing yet still jumps above y 1.5.
        Watch(4.5f);
        Assert.Empty(shot);
        Assert.True(flTop > 1.5f);

        m_Player.transform.position = new Vector3(28.0f, 0.5f, 0.0f);
        // 1000 health keeps the player alive through the shots; six seconds give exactly five
        // bubbles.
        m_Player.m_iMaxHealth = m_Player.m_iHealth = 1000;
        Watch(6.0f);
        Assert.Equal(5, shot.Count);

        // dies mid-volley: no more shots, no new cycle.
        Watch(3.5f);
        // 3.5 s more start a new volley of one to four shots before health is set to 0 mid-volley,
        // after which six seconds add none.
        Assert.InRange(shot.Count, 6, 9);
        var count = shot.Count;
        m_Boss.m_iHealth = 0;
        Watch(6.0f);
        Assert.Equal(count, shot.Count);
    }

    [Fact]
    public void CameraFollowsThePlayerAndStaysOnceItDies()
    {
        Run("hold RightArrow 1", "wait 1");
        var camera = Camera.main.transform;
        // After walking right for 1 s the camera sits at about (5, 1.5, −10): the player's x, 1
        // above the 0.5 resting height, at z −10.
        Assert.Equal(5.0f, camera.position.x, 1);
        Assert.Equal(1.5f, camera.position.y, 1);
        Assert.Equal(-10.0f, camera.position.z);

        // Once the player is dead, moving it to x −20 leaves the camera in place with no parent,
        // and Escape no longer pauses.
        m_Player.m_iHealth = 0;
        Run("wait 0.1");
        var vecStay = camera.position;
        m_Player.transform.position = new Vector3(-20.0f, 0.5f, 0.0f);
        Run("wait 0.5", "key Escape");
        Assert.Null(camera.parent);
        Assert.Equal(vecStay, camera.position);
        Assert.False(Program.Manager.IsPaused());
    }
}
