/*
 * Runs the menus through the shared harness and checks scene changes, pausing, quitting and the
 * settings screen. CGameTest resets the engine, captures console output in m_Log and starts the
 * program for each test instance; its helpers run typed commands in order, find the first
 * component of a type, read fields by name through Program.Field and report the active scene. The
 * assembly attribute turns off xUnit's parallel runs, so two tests never use the engine's static
 * state or the redirected console at once.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does and drives it with the example's typed commands.
/// </summary>
public abstract class CGameTest
{
    /// <summary>
    /// Collects everything written to the console during one test; assertions search its text.
    /// </summary>
    protected readonly StringWriter m_Log = new();

    protected CGameTest()
    {
        // Reset comes first so objects from an earlier test are gone before Program.Start builds
        // the menu; SetOut comes before Start so logging at start-up lands in m_Log.
        Engine.Reset();
        Console.SetOut(m_Log);
        Program.Start();
    }

    protected static void Run(params string[] commands) => Array.ForEach(commands, Program.Run);
    /// <summary>
    /// Gives null when none exists; with several, FindObjectsSortMode.None leaves which one comes
    /// first unspecified.
    /// </summary>
    protected static T Find<T>() where T : Component => UnityEngine.Object.FindObjectsByType<T>(FindObjectsSortMode.None).FirstOrDefault();
    protected static T Field<T>(string szField) => Program.Field<T>(szField);
    protected static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// activeSelf is the object's own flag and ignores whether its parents are active.
    /// </summary>
    protected static bool Shown(string szField) => Field<GameObject>(szField).activeSelf;
}

public class MenuTests : CGameTest
{
    [Fact]
    public void PlayLoadsGame1UnderTheKeptManager()
    {
        var manager = Program.Manager;
        Run("wait 0.1");
        Assert.Equal("MainMenu", Scene);
        Assert.Equal(1000, Field<Canvas>("m_Canvas").sortingOrder);

        Run("click OnPlay", "wait 0.1");
        Assert.Equal("Game1", Scene);
        // The same manager after Play means it outlives the scene load; the player is parented
        // under it and the main camera under the player.
        Assert.Same(manager, Program.Manager);
        Assert.False(Field<RawImage>("m_LebronJames").gameObject.activeSelf || Field<RawImage>("m_BlackFade").gameObject.activeSelf || Shown("m_MainItems"));
        Assert.Equal("Wróć do gry", Field<TMP_Text>("m_PlayResumeButtonLabel").text);
        var player = Find<PlayerController>();
        Assert.Same(manager.transform, player.transform.parent);
        Assert.Same(player.transform, Camera.main.transform.parent);
        Assert.Same(player, typeof(CBackgroundController).GetField("m_Player", CScenes.mk_Fields).GetValue(Find<CBackgroundController>()));
        // Any exception text logged during the load fails the test.
        Assert.DoesNotContain("Exception", m_Log.ToString());
    }

    /// <summary>
    /// Pausing must show everywhere at once; the quit-to-OS button moves from −55 to −90 as the
    /// quit-to-menu button appears.
    /// </summary>
    private static void AssertPaused(bool bPaused)
    {
        Assert.Equal(bPaused, Program.Manager.IsPaused());
        Assert.Equal(bPaused ? 0.0f : 1.0f, Time.timeScale);
        Assert.Equal(bPaused, Cursor.visible);
        Assert.Equal(bPaused, Shown("m_MainItems"));
        Assert.Equal(bPaused, Field<RectTransform>("m_QuitToMenuButton").gameObject.activeSelf);
        Assert.Equal(bPaused ? -90.0f : -55.0f, Field<RectTransform>("m_QuitToOsButton").localPosition.y);
        Assert.Equal(bPaused ? "Wróć do gry" : "Graj", Field<TMP_Text>("m_PlayResumeButtonLabel").text);
    }

    [Fact]
    public void EscapePausesAndEscapeOrPlayResumes()
    {
        Run("click OnPlay", "key Escape");
        AssertPaused(true);
        Run("key Escape");
        AssertPaused(false);
        // Escape pauses again, and the Play button, labelled "Wróć do gry" while paused, resumes.
        Run("key Escape", "click OnPlay");
        AssertPaused(false);
    }

    [Fact]
    public void QuitToMenuUnpausesAndHandsOverToTheMainMenusManager()
    {
        Run("click OnPlay", "key Escape");
        // Taken before the quit: the old manager, player and main camera must all be destroyed
        // while a new manager runs the main menu, with the time scale back at 1.
        var manager = Program.Manager;
        var player = Find<PlayerController>();
        Run("click OnQuitToMenu");
        Assert.Equal("MainMenu", Scene);
        Assert.Equal(1.0f, Time.timeScale);
        Assert.True(manager == null && player == null && Camera.main == null);
        Assert.NotNull(Program.Manager);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        Run("click OnQuit");
        // The quit is checked through the s_bQuitting flag, not by the process ending.
        Assert.True(Application.s_bQuitting);
    }

    [Fact]
    public void HowToPlayOpensFromMainOrSettingsAndGoesBackToMain()
    {
        Run("click OnHowToPlayScreenToggle");
        Assert.True(Shown("m_HowToPlayItems") && !Shown("m_MainItems"));
        Run("click OnHowToPlayScreenToggle");
        Assert.True(Shown("m_MainItems") && !Shown("m_HowToPlayItems"));
        // Opened from settings, how-to-play replaces the settings items too.
        Run("click OnSettingsMenuToggle", "click OnHowToPlayScreenToggle");
        Assert.True(Shown("m_HowToPlayItems") && !Shown("m_SettingsItems"));
    }

    [Fact]
    public void SettingsListTheModesAndApplyResolutionWindowAndVolumes()
    {
        Run("click OnSettingsMenuToggle");
        Assert.True(Shown("m_SettingsItems"));
        Assert.Equal(new[] { "1280x720@60", "1920x1080@60", "2560x1440@144" }, Field<TMP_Dropdown>("m_Resolutions").options);
        Assert.Equal("1", Field<TMP_InputField>("m_SfxVolumeTextBox").text);

        // "abc" is not taken for music, leaving 0.5; "pick 0" chooses 1280x720 and "windowed on"
        // clears full screen, both in effect after OnSettingsApply.
        Run("type sfx 0.3", "type music 0.5", "type music abc", "pick 0", "windowed on", "click OnSettingsApply");
        Assert.Equal(0.5f, Field<Slider>("m_MusicVolumeSlider").value);
        Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));
        Run("windowed off", "click OnSettingsApply");
        Assert.True(Screen.fullScreen);

        // reopened, the boxes show the applied volumes rounded, not an unapplied slide.
        Run("slide sfx 0.456");
        // The box follows the slider at once, rounded to two places: 0.456 shows as "0.46".
        Assert.Equal("0.46", Field<TMP_InputField>("m_SfxVolumeTextBox").text);
        Run("click OnSettingsMenuToggle", "click OnSettingsMenuToggle");
        Assert.Equal("0.3", Field<TMP_InputField>("m_SfxVolumeTextBox").text);
    }

    [Fact]
    public void AudioSourcesGetTheVolumeTheirClipNameCallsFor()
    {
        // After applying 0.3 for sfx and 0.5 for music, the wait lets the new one-shot source get
        // its volume.
        Run("click OnSettingsMenuToggle", "type sfx 0.3", "type music 0.5", "click OnSettingsApply");
        AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("sfx_punch"), Vector3.one);
        Run("wait 0.1");
        var sources = UnityEngine.Object.FindObjectsByType<AudioSource>(FindObjectsSortMode.None);
        // The comparison is ordered, so the menu music source must be found before the punch
        // one-shot.
        Assert.Equal(new[] { ("mus_menu", 0.5f), ("sfx_punch", 0.3f) }, sources.Select(s => (s.clip.name, s.volume)));
    }
}
