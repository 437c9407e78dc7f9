/*
 * Runs the menus, pause and settings, and starts the game, and it lives across scene loads. The
 * menu buttons call OnPlay, the toggles and OnSettingsApply, while Update applies the stored
 * volumes to every audio source and handles Escape. Starting the game loads the game scene and
 * creates the player and camera as children of this object, so they survive the load with it. The
 * pause state drives Time.timeScale, the cursor and which menu panel is shown, and quitting to the
 * menu destroys this object and everything under it.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CGameManager : MonoBehaviour
{
    // atrybuty
    [SerializeField]
    private TMP_Dropdown m_Resolutions;

    [SerializeField]
    private Toggle m_WindowedToggle;

    [SerializeField]
    private GameObject m_SettingsItems, m_MainItems, m_HowToPlayItems;

    [SerializeField]
    public GameObject PlayerPrefab;

    [SerializeField]
    public GameObject cameraPrefab;

    [SerializeField]
    private Slider m_SfxVolumeSlider;
    [SerializeField]
    private TMP_InputField m_SfxVolumeTextBox;

    [SerializeField]
    private Slider m_MusicVolumeSlider;
    [SerializeField]
    private TMP_InputField m_MusicVolumeTextBox;

    [SerializeField]
    private RawImage m_LebronJames, m_BlackFade;

    [SerializeField]
    private TMP_Text m_PlayResumeButtonLabel;

    [SerializeField]
    private Canvas m_Canvas;

    [SerializeField]
    private RectTransform m_QuitToOsButton, m_QuitToMenuButton;

    public GameObject cameraObject;
    public GameObject playerObject;

    /// <summary>
    /// Set only by TogglePause; while true, Time.timeScale is 0.
    /// </summary>
    private bool m_bIsPaused;

    /// <summary>
    /// Dostarcza informacji czy jest w trakcie pauzy.
    /// </summary>
    /// <returns></returns>
    public bool IsPaused() { return m_bIsPaused; }

    /// <summary>
    /// Volumes applied to audio sources in Update; they change only in OnSettingsApply, not while a
    /// slider is being dragged.
    /// </summary>
    private float m_flSfxVolume = 1.0f;
    private float m_flMusicVolume = 1.0f;

    /// <summary>
    /// Records which panel ToggleMenuItems last showed, so the toggle handlers know where to go
    /// next.
    /// </summary>
    private MenuType m_eCurrentMenu = MenuType.MENU_MAIN;

    private void Awake()
    {
        // nie pozwalaj na niszczenie przy zmianach scen. Pozostaje jako singleton.
        DontDestroyOnLoad(this);
    }

    private void Update()
    {
        // Runs every frame, so sources created after the settings are applied also get the current
        // volume.
        foreach (var source in FindObjectsByType<AudioSource>(FindObjectsSortMode.None))
        {
            var szClipName = source.clip.name;

            // Sources are classed by clip name prefix: "mus_" gets the music volume, "sfx_" the
            // effects volume, and any other clip is left alone.
            if (szClipName.StartsWith("mus_"))
            {
                source.volume = m_flMusicVolume;
            }
            else if (szClipName.StartsWith("sfx_"))
            {
                source.volume = m_flSfxVolume;
            }
        }

        if(m_Canvas)
        {
            // A high sorting order keeps this canvas drawn above other screen-space canvases.
            m_Canvas.sortingOrder = 1000;
        }

        if (SceneManager.GetActiveScene().name != "MainMenu")
        {
            // zapauzuj i wy�wietl wszystko kursorowe.
            if (Input.GetKeyDown(KeyCode.Escape) && GetComponentInChildren<PlayerController>().m_iHealth > 0)
            {
                TogglePause();
            }

            // show the cursor only while paused.
            if (m_bIsPaused)
            {
                Cursor.visible = true;
            }
            else
            {
                Cursor.visible = false;
            }
        }
    }

    private void TogglePause()
    {
        m_bIsPaused = !m_bIsPaused;

        if (m_bIsPaused)
        {
            // A time scale of 0 stops physics and every WaitForSeconds coroutine until resume sets
            // it back to 1.
            Time.timeScale = 0.0f;
            m_QuitToMenuButton.gameObject.SetActive(true);
            // The quit-to-OS button moves down to y -90 to make room for the quit-to-menu button,
            // and back up to -55 when that button is hidden on resume.
            m_QuitToOsButton.localPosition = new Vector3(
            m_QuitToOsButton.localPosition.x,
            -90.0f,
            m_QuitToOsButton.localPosition.z);
            SetBlackFadeVisible(true);
            ToggleMenuItems(MenuType.MENU_MAIN);
            m_PlayResumeButtonLabel.text = "Wróć do gry";
        }
        else
        {
            m_QuitToMenuButton.gameObject.SetActive(false);
            m_QuitToOsButton.localPosition = new Vector3(
            m_QuitToOsButton.localPosition.x,
            -55.0f,
            m_QuitToOsButton.localPosition.z);
            Time.timeScale = 1.0f;
            SetBlackFadeVisible(false);
            ToggleMenuItems(MenuType.MENU_NONE);
            m_PlayResumeButtonLabel.text = "Graj";
        }
    }

    public void OnPlay(bool bNeverPause = false)
    {
        // Outside the main menu the play button acts as resume: it flips the pause state and loads
        // nothing.
        if (!bNeverPause)
        {
            if (SceneManager.GetActiveScene().name != "MainMenu")
            { 
                TogglePause();
                return;
            }
        }

        print("Loading game scene");

        SetBlackFadeVisible(false);
        ToggleMenuItems(MenuType.MENU_NONE);
        m_LebronJames.gameObject.SetActive(false);
        m_PlayResumeButtonLabel.text = "Wróć do gry";

        // LoadScene in Single mode unloads the current scene, so the camera and player are created
        // as children of this persistent object so that they survive the load.
        SceneManager.LoadScene("Game1", LoadSceneMode.Single);

        cameraObject = Instantiate(cameraPrefab, transform);
        playerObject = Instantiate(PlayerPrefab, transform);

        // Parenting the camera to the player makes it follow the player by default.
        cameraObject.transform.SetParent(playerObject.transform);
    }

    public void SetBlackFadeVisible(bool b)
    {
        m_BlackFade.gameObject.SetActive(b);
    }

    /// <summary>
    /// Uwidoczniaj/schowaj itemy, dostosuj obecne okno.
    /// </summary>
    /// <param name="eMenuType"></param>
    public void ToggleMenuItems(MenuType eMenuType)
    {
        // At most one of the three panels is active; MENU_NONE hides all of them.
        m_eCurrentMenu = eMenuType;
        m_SettingsItems.SetActive(eMenuType == MenuType.MENU_SETTINGS);
        m_MainItems.SetActive(eMenuType == MenuType.MENU_MAIN);
        m_HowToPlayItems.SetActive(eMenuType == MenuType.MENU_HOWTOPLAY);
    }

    public void OnHowToPlayScreenToggle()
    {
        // Main or settings goes to how-to-play, how-to-play goes back to main, and MENU_NONE
        // changes nothing.
        switch (m_eCurrentMenu)
        {
            case MenuType.MENU_MAIN:
            case MenuType.MENU_SETTINGS:
                ToggleMenuItems(MenuType.MENU_HOWTOPLAY);
                break;

            case MenuType.MENU_HOWTOPLAY:
                ToggleMenuItems(MenuType.MENU_MAIN);
                break;
        }
    }

    /// <summary>
    /// Wyw�o�ywane poprzez klikni�cie w ustawienia, zmienia stan.
    /// Dodatkowo, pobiera dost�pne rozdzielczo�ci oraz przypisuje aktualne
    /// ustawienia wolumenu d�wi�ku.
    /// </summary>
    public void OnSettingsMenuToggle()
    {
        switch (m_eCurrentMenu)
        {
            case MenuType.MENU_MAIN:
            case MenuType.MENU_HOWTOPLAY:
                ToggleMenuItems(MenuType.MENU_SETTINGS);
                break;

            case MenuType.MENU_SETTINGS:
                ToggleMenuItems(MenuType.MENU_MAIN);
                break;
        }

        // przemie�� elementy widoczno�ci.
        foreach (var item in m_SettingsItems.GetComponentsInChildren<Renderer>())
        {
            item.enabled = m_eCurrentMenu == MenuType.MENU_SETTINGS;
        }

        // wszystkie rozdzielczo�ci, przekonwertowane na tekst aby mie� �adnie przedstawion� ilo�� minimum.
        m_Resolutions.ClearOptions();
        var options = new List<string>();
        foreach (Resolution resolution in Screen.resolutions)
        {
            string option = resolution.width.ToString() + "x" + resolution.height.ToString() + "@" + resolution.refreshRateRatio;

            options.Add(option);
        }
        m_Resolutions.AddOptions(options);

        // Setting each slider to the stored volume and then calling its handler keeps the text box
        // in step, for example 0.756 is shown as 0.76.
        m_SfxVolumeSlider.value = m_flSfxVolume;
        OnSfxSliderChanged();
        m_MusicVolumeSlider.value = m_flMusicVolume;
        OnMusicSliderChanged();
    }

    public void OnSfxSliderChanged()
    {
        m_SfxVolumeTextBox.text = Math.Round(m_SfxVolumeSlider.value, 2).ToString();
    }
    public void OnSfxTextBoxChanged()
    {
        // Text that does not parse as a number leaves the slider as it was.
        if (float.TryParse(m_SfxVolumeTextBox.text, out float flValue))
            m_SfxVolumeSlider.value = flValue;
    }

    public void OnMusicSliderChanged()
    {
        m_MusicVolumeTextBox.text = Math.Round(m_MusicVolumeSlider.value, 2).ToString();
    }
    public void OnMusicTextBoxChanged()
    {
        if (float.TryParse(m_MusicVolumeTextBox.text, out float flValue))
            m_MusicVolumeSlider.value = flValue;
    }

    /// <summary>
    /// Wyw�o�ywane po naci�ni�ciu przycisku 'Apply' w wymaganej karcie.
    /// Zastosowuje wymagane ustawienia rozdzielczo�ci, pe�noekranowego oraz g�o�no�ci.
    /// </summary>
    public void OnSettingsApply()
    {
        var resolution = Screen.resolutions[m_Resolutions.value];

        // zastosuj zmiany na rozdzielczo��.
        Screen.SetResolution(resolution.width, resolution.height, !m_WindowedToggle.isOn);

        // apply the volume settings.
        m_flSfxVolume = m_SfxVolumeSlider.value;
        m_flMusicVolume = m_MusicVolumeSlider.value;
    }

    public void OnQuit()
    {
        Application.Quit();
    }

    public void OnQuitToMenu()
    {
        // Called from the pause menu, so TogglePause unpauses and restores Time.timeScale to 1
        // before the menu scene loads.
        TogglePause();
        SceneManager.LoadScene("MainMenu");
        // Destroying this object also removes the player and camera created under it.
        Destroy(gameObject);
    }
}
