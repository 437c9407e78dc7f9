using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The example program does the engine's part: it loads MainMenu, then reads typed commands, one a
/// line, and runs frames between them until input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Console.WriteLine("commands: click NAME | type sfx|music TEXT | slide sfx|music VALUE | pick N | windowed on|off | key KEY | hold KEY SECONDS | wait SECONDS | show");
        Start();
        for (string szLine; !Application.s_bQuitting && (szLine = Console.ReadLine()) != null;)
            Run(szLine);
    }

    public static void Start()
    {
        CScenes.Register();
        SceneManager.LoadScene("MainMenu");
        Engine.Frame();
    }

    /// <summary>
    /// The current manager: the newest, once an old one has gone.
    /// </summary>
    public static CGameManager Manager => UnityEngine.Object.FindObjectsByType<CGameManager>(FindObjectsSortMode.None).Last();

    public static T Field<T>(string szField) => (T)typeof(CGameManager).GetField(szField, CScenes.mk_Fields).GetValue(Manager);

    private static void Call(string szMethod)
    {
        var method = typeof(CGameManager).GetMethod(szMethod);
        method.Invoke(Manager, method.GetParameters().Select(p => p.DefaultValue).ToArray());
    }

    private static void Frames(float flSeconds)
    {
        for (int i = 0; i < Math.Round(flSeconds / Engine.mk_flFrameTime) && !Application.s_bQuitting; ++i)
            Engine.Frame();
    }

    public static void Run(string szLine)
    {
        var words = szLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        var szKind = words.Length > 1 && words[1] == "sfx" ? "Sfx" : "Music";
        try
        {
            switch (words[0])
            {
                case "click": // a button, as the scene wires it.
                    Call(words[1]);
                    break;
                case "type": // the box's handler runs as the scene wires it.
                    Field<TMP_InputField>("m_" + szKind + "VolumeTextBox").text = string.Join(' ', words.Skip(2));
                    Call("On" + szKind + "TextBoxChanged");
                    break;
                case "slide":
                    Field<Slider>("m_" + szKind + "VolumeSlider").value = float.Parse(words[2], CultureInfo.InvariantCulture);
                    Call("On" + szKind + "SliderChanged");
                    break;
                case "pick":
                    Field<TMP_Dropdown>("m_Resolutions").value = int.Parse(words[1]);
                    break;
                case "windowed":
                    Field<Toggle>("m_WindowedToggle").isOn = words[1] == "on";
                    break;
                case "key":
                case "hold":
                    var key = Enum.Parse<KeyCode>(words[1]);
                    Input.s_Down.Add(key);
                    Input.s_Held.Add(key);
                    Frames(words[0] == "key" ? Engine.mk_flFrameTime : float.Parse(words[2], CultureInfo.InvariantCulture));
                    Input.s_Held.Remove(key);
                    break;
                case "wait":
                    Frames(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e.InnerException ?? e);
        }
        Frames(Engine.mk_flFrameTime);
    }

    /// <summary>
    /// What the screen shows, as text.
    /// </summary>
    private static void Show()
    {
        bool Shown(string szField) => Field<GameObject>(szField).activeSelf;
        var quitToOs = Field<RectTransform>("m_QuitToOsButton");
        var quitToMenu = Field<RectTransform>("m_QuitToMenuButton");
        var resolutions = Field<TMP_Dropdown>("m_Resolutions");
        Console.WriteLine($"scene {SceneManager.GetActiveScene().name}, paused {Manager.IsPaused()}, time scale {Time.timeScale}, cursor shown {Cursor.visible}");
        Console.WriteLine($"menu items: main {Shown("m_MainItems")}, settings {Shown("m_SettingsItems")}, how to play {Shown("m_HowToPlayItems")}; play label \"{Field<TMP_Text>("m_PlayResumeButtonLabel").text}\"");
        Console.WriteLine($"quit to menu: shown {quitToMenu.gameObject.activeSelf}, y {quitToMenu.localPosition.y}; quit to OS: shown {quitToOs.gameObject.activeSelf}, y {quitToOs.localPosition.y}");
        Console.WriteLine($"resolutions [{string.Join(", ", resolutions.options)}] picked {resolutions.value}, windowed {Field<Toggle>("m_WindowedToggle").isOn}; screen {Screen.width}x{Screen.height}, full screen {Screen.fullScreen}");
        foreach (var szName in new[] { "Sfx", "Music" })
            Console.WriteLine($"{szName} volume: box \"{Field<TMP_InputField>("m_" + szName + "VolumeTextBox").text}\", slider {Field<Slider>("m_" + szName + "VolumeSlider").value}");
        foreach (var source in UnityEngine.Object.FindObjectsByType<AudioSource>(FindObjectsSortMode.None))
            Console.WriteLine($"audio source: {source.clip?.name}, volume {source.volume}");
        foreach (var character in UnityEngine.Object.FindObjectsByType<CBaseCharacter>(FindObjectsSortMode.None))
            Console.WriteLine($"{character.gameObject.name} at {character.transform.position}, health {character.m_iHealth}, scale {character.transform.localScale.x}");
        foreach (var bubble in UnityEngine.Object.FindObjectsByType<CBubbleProjectile>(FindObjectsSortMode.None))
            Console.WriteLine($"{bubble.gameObject.name} of {bubble.m_Owner?.gameObject.name} at {bubble.transform.position}, scale {bubble.transform.localScale.x}");
    }
}
