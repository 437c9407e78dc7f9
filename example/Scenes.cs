using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The game's two scenes and its prefabs, built in code as the engine would load them.
/// </summary>
public static class CScenes
{
    public const BindingFlags mk_Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static void Register()
    {
        SceneManager.s_Scenes["MainMenu"] = BuildMainMenu;
        SceneManager.s_Scenes["Game1"] = BuildGame1;
    }

    /// <summary>
    /// Fills a serialized field, as the scene file does.
    /// </summary>
    private static void Set(object target, string szField, object value) => target.GetType().GetField(szField, mk_Fields).SetValue(target, value);

    private static T Add<T>(string szName, Component parent, bool bActive = true) where T : Component
    {
        var go = new GameObject(szName, typeof(T));
        go.transform.SetParent(parent?.transform);
        go.SetActive(bActive);
        return go.GetComponent<T>();
    }

    /// <summary>
    /// The manager with its canvas and menu items under it, so they go along with it to Game1, and
    /// the menu music.
    /// </summary>
    private static void BuildMainMenu()
    {
        var manager = Add<CGameManager>("GameManager", null);
        var canvas = Add<Canvas>("Canvas", manager);
        var main = Add<RectTransform>("MainItems", canvas);
        var settings = Add<RectTransform>("SettingsItems", canvas, false);
        var quitToOs = Add<RectTransform>("QuitToOsButton", main);
        quitToOs.localPosition = new Vector3(0.0f, -55.0f, 0.0f);
        var label = Add<TMP_Text>("PlayButtonLabel", main);
        label.text = "Graj";

        Set(manager, "m_Canvas", canvas);
        Set(manager, "m_MainItems", main.gameObject);
        Set(manager, "m_SettingsItems", settings.gameObject);
        Set(manager, "m_HowToPlayItems", Add<RectTransform>("HowToPlayItems", canvas, false).gameObject);
        Set(manager, "m_LebronJames", Add<RawImage>("SplashImage", canvas));
        Set(manager, "m_BlackFade", Add<RawImage>("BlackFade", canvas));
        Set(manager, "m_PlayResumeButtonLabel", label);
        Set(manager, "m_QuitToOsButton", quitToOs);
        Set(manager, "m_QuitToMenuButton", Add<RectTransform>("QuitToMenuButton", main, false));
        Set(manager, "m_Resolutions", Add<TMP_Dropdown>("Resolutions", settings));
        Set(manager, "m_WindowedToggle", Add<Toggle>("Windowed", settings));
        Set(manager, "m_SfxVolumeSlider", Add<Slider>("SfxVolumeSlider", settings));
        Set(manager, "m_SfxVolumeTextBox", Add<TMP_InputField>("SfxVolumeTextBox", settings));
        Set(manager, "m_MusicVolumeSlider", Add<Slider>("MusicVolumeSlider", settings));
        Set(manager, "m_MusicVolumeTextBox", Add<TMP_InputField>("MusicVolumeTextBox", settings));

        var player = Character<PlayerController>("Player", 0.0f);
        player.gameObject.tag = "Player";
        Set(player, "m_BubblePrefab", Bubble());
        manager.PlayerPrefab = Engine.Prefab(player.gameObject);

        var camera = new GameObject("Camera", typeof(Camera), typeof(CameraController));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0.0f, 1.0f, -10.0f);
        manager.cameraPrefab = Engine.Prefab(camera);

        Add<AudioSource>("Music", null).clip = Resources.Load<AudioClip>("mus_menu");
    }

    /// <summary>
    /// Ground, then to the right a patrolling enemy, the sheriff and the boss, each coming on screen as
    /// the player walks.
    /// </summary>
    private static void BuildGame1()
    {
        var ground = Add<BoxCollider2D>("Ground", null);
        ground.transform.position = new Vector3(20.0f, -0.5f, 0.0f);
        ground.size = new Vector2(100.0f, 1.0f);

        var enemy = Character<CBubbleEnemy>("BubbleEnemy", 7.0f);
        enemy.m_vecInitialPos = new Vector2(-2.0f, 0.0f);
        enemy.m_vecFinalPos = new Vector2(2.0f, 0.0f);
        enemy.m_flMoveSpeed = 0.25f;

        var shooter = Character<CShooterEnemy>("Sheriff", 18.0f);
        shooter.m_vecFinalPos = new Vector2(1.0f, 0.0f);
        shooter.m_flMoveSpeed = 0.5f;
        Set(shooter, "m_BubblePrefab", Bubble());

        var boss = Character<CBossEnemy>("Boss", 32.0f, 2.0f);
        boss.m_bAutomaticMove = false;
        boss.m_vecInitialPos = new Vector2(-2.0f, 0.0f);
        boss.m_vecFinalPos = new Vector2(2.0f, 0.0f);
        boss.GetComponent<Rigidbody2D>().mass = 10.0f; // skok o impulsie 40 na ok. 0.8 jednostki.
        Set(boss, "m_BubblePrefab", Bubble());

        Add<CBackgroundController>("Background", null);
    }

    private static T Character<T>(string szName, float flX, float flSize = 1.0f) where T : CBaseCharacter
    {
        var go = new GameObject(szName, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(T));
        go.transform.position = new Vector3(flX, flSize / 2.0f, 0.0f);
        go.transform.localScale = new Vector3(flSize, flSize, 1.0f);
        var character = go.GetComponent<T>();
        character.m_CharacterSprite = go.GetComponent<SpriteRenderer>();
        return character;
    }

    /// <summary>
    /// The bubble prefab: a trigger box for hits, a slightly smaller solid one, no gravity, particles
    /// in a child.
    /// </summary>
    private static GameObject Bubble()
    {
        var go = new GameObject("Bubble", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(CBubbleProjectile));
        go.tag = "Bubble";
        go.transform.localScale = new Vector3(1.05f, 1.05f, 1.0f);
        var body = go.GetComponent<Rigidbody2D>();
        body.gravityScale = 0.0f;
        var colliders = go.GetComponentsInChildren<BoxCollider2D>();
        colliders[0].isTrigger = true;
        colliders[1].size = new Vector2(0.9f, 0.9f);
        var bubble = go.GetComponent<CBubbleProjectile>();
        Set(bubble, "m_Rigidbody", body);
        Set(bubble, "m_CollisionCollider", colliders[1]);
        Add<ParticleSystem>("Particles", bubble);
        return Engine.Prefab(go);
    }
}
