/*
 * In-game pause menu with three views: the pause panel, a quit confirmation panel and the shared
 * settings panel. Resume publishes an unpause event and hides the menu, restart asks the game
 * scene manager to reload the level, and main menu goes through the level manager. Quit and
 * settings hide the pause panel and show their own view. Both views return through
 * OnBackToMenuPressed, which restores the pause panel. Volume changes from the settings panel go
 * to the in-game audio manager.
 */
using UnityEngine;
using UnityEngine.UI;
using RibotFramework;

public class PauseMenu : MonoBehaviour
{
    [Header("Menu")]
    [SerializeField] private GameObject menuPanel;
    [SerializeField] private Button btnResume;
    [SerializeField] private Button btnRestart;
    [SerializeField] private Button btnSettings;
    [SerializeField] private Button btnMainMenu;
    [SerializeField] private Button btnQuit;

    [Header("Quit")]
    [SerializeField] private GameObject quitPanel;
    [SerializeField] private Button btnQuitYes;
    [SerializeField] private Button btnQuitNo;

    [Header("Settings")]
    [SerializeField] private PanelSettings settingsPanel;
    [SerializeField] private AudioManagerGame audioManager;

    private void Start()
    {
        btnResume.onClick.AddListener(OnResumePressed);
        btnRestart.onClick.AddListener(OnRetryPressed);
        btnMainMenu.onClick.AddListener(OnMainMenuPressed);
        btnQuit.onClick.AddListener(OnQuitPressed);
        btnSettings.onClick.AddListener(OnSettingsPressed);

        btnQuitYes.onClick.AddListener(OnQuitYesPressed);
        // The quit panel's No button reuses the settings back handler, since both only hide the
        // sub-panels and show the pause panel again.
        btnQuitNo.onClick.AddListener(OnBackToMenuPressed);

        settingsPanel.setMusicVolume += SetVolume;
        settingsPanel.setEffectsVolume += SetEffectsVolume;
        settingsPanel.backToMenu += OnBackToMenuPressed;
    }

    private void OnDestroy()
    {
        btnResume.onClick.RemoveListener(OnResumePressed);
        btnRestart.onClick.RemoveListener(OnRetryPressed);
        btnMainMenu.onClick.RemoveListener(OnMainMenuPressed);
        btnQuit.onClick.RemoveListener(OnQuitPressed);
        btnSettings.onClick.RemoveListener(OnSettingsPressed);

        btnQuitYes.onClick.RemoveListener(OnQuitYesPressed);
        btnQuitNo.onClick.RemoveListener(OnBackToMenuPressed);

        settingsPanel.setMusicVolume -= SetVolume;
        settingsPanel.setEffectsVolume -= SetEffectsVolume;
        settingsPanel.backToMenu -= OnBackToMenuPressed;
    }

    /// <summary>
    /// Resumes the game
    /// </summary>
    private void OnResumePressed()
    {
        // The unpause event is published before the menu deactivates itself. The later
        // button-press publish still runs, because deactivating a GameObject does not stop the
        // method that is already running.
        this.Publish(new OnPauseGame (false));

        gameObject.SetActive(false);

        this.Publish(new OnButtonPressed());
    }
    /// <summary>
    /// Restarts the game
    /// </summary>
    private void OnRetryPressed()
    {
        // Resolved from the registry on each press, which assumes a GameSceneManager is registered
        // in this scene.
        RibotController.Instance.Registry.Resolve<GameSceneManager>().RestartLevel();

        this.Publish(new OnButtonPressed());
    }

    private void OnMainMenuPressed()
    {
        LevelManager.Instance.GoToStartMenu();

        this.Publish(new OnButtonPressed());
    }
    /// <summary>
    /// Goes to the quit menu
    /// </summary>
    private void OnQuitPressed()
    {
        menuPanel.SetActive(false);
        quitPanel.SetActive(true);
        this.Publish(new OnButtonPressed());
    }

    /// <summary>
    /// Goes to the settings menu
    /// </summary>
    private void OnSettingsPressed()
    {
        menuPanel.SetActive(false);
        settingsPanel.gameObject.SetActive(true);

        this.Publish(new OnButtonPressed());
    }

    /// <summary>
    /// Quits the game
    /// </summary>
    private void OnQuitYesPressed()
    {
        Application.Quit();
    }
    /// <summary>
    /// Goes back to the pause menu
    /// </summary>
    private void OnBackToMenuPressed()
    {
        // Hides both sub-panels whichever one was open, so one handler serves both the quit No
        // button and the settings back callback.
        quitPanel.SetActive(false);
        settingsPanel.gameObject.SetActive(false);
        menuPanel.SetActive(true);

        this.Publish(new OnButtonPressed());
    }

    private void SetVolume(float value)
    {
        audioManager.Volume = value;
    }
    private void SetEffectsVolume(float value)
    {
        audioManager.EffectsVolume = value;
    }
}
