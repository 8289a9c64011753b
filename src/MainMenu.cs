/*
 * Drives the main menu. Its buttons switch between the menu, level selection and credits canvases,
 * open the settings panel, or quit the application. It also subscribes to the settings panel's
 * volume and back callbacks and forwards volume values to the audio manager. Every handler except
 * quit and the volume setters publishes a button-press event. Each subscription made in Start is
 * removed in OnDestroy, so the two lists must be changed together.
 */
using UnityEngine;
using UnityEngine.UI;
using RibotFramework;

public class MainMenu : MonoBehaviour
{
    [Header("Menu")]
    [SerializeField] private Button gameButton;
    [SerializeField] private Button settingsButton;
    [SerializeField] private Button creditsButton;
    [SerializeField] private Button quitButton;
    [SerializeField] private GameObject levelSelectionCanvas;
    [SerializeField] private GameObject creditsCanvas;

    [Header("Settings")]
    [SerializeField] private PanelSettings settingsPanel;
    [SerializeField] private AudioManager audioManager;

    private void Start()
    {
        gameButton.onClick.AddListener(OnGameButtonPressed);
        settingsButton.onClick.AddListener(OnSettingsButtonPressed);
        creditsButton.onClick.AddListener(OnCreditsButtonPressed);
        quitButton.onClick.AddListener(OnQuitButtonPressed);

        settingsPanel.setMusicVolume += SetMusicVolume;
        settingsPanel.setEffectsVolume += SetEffectsVolume;
        settingsPanel.backToMenu += OnBackToMenuPressed;
    }

    private void OnDestroy()
    {
        gameButton.onClick.RemoveListener(OnGameButtonPressed);
        settingsButton.onClick.RemoveListener(OnSettingsButtonPressed);
        creditsButton.onClick.RemoveListener(OnCreditsButtonPressed);
        quitButton.onClick.RemoveListener(OnQuitButtonPressed);

        settingsPanel.setMusicVolume -= SetMusicVolume;
        settingsPanel.setEffectsVolume -= SetEffectsVolume;
        settingsPanel.backToMenu -= OnBackToMenuPressed;
    }

    private void OnGameButtonPressed()
    {
        // Records Game mode in InfoCenter before switching to the level selection canvas.
        InfoCenter.gameMode = Modes.Game;
        gameObject.SetActive(false);
        levelSelectionCanvas.SetActive(true);

        this.Publish(new OnButtonPressed());
    }

    /// <summary>
    /// Opens the settings panel
    /// </summary>
    private void OnSettingsButtonPressed()
    {
        // The menu stays active and the settings panel opens on top of it, unlike the credits and
        // level selection pages, which hide the menu.
        settingsPanel.gameObject.SetActive(true);

        this.Publish(new OnButtonPressed());
    }

    /// <summary>
    /// Opens the credits page
    /// </summary>
    private void OnCreditsButtonPressed()
    {
        creditsCanvas.SetActive(true);
        gameObject.SetActive(false);

        this.Publish(new OnButtonPressed());
    }
    /// <summary>
    /// Return to the main menu from the current page
    /// </summary>
    private void OnBackToMenuPressed()
    {
        // Reached through the settings panel's backToMenu callback; it only hides the panel,
        // because the menu was never deactivated.
        settingsPanel.gameObject.SetActive(false);

        this.Publish(new OnButtonPressed());
    }

    /// <summary>
    /// Sets the volume to the chosen amount
    /// </summary>
    /// <param name="value">float value for the volume</param>
    private void SetMusicVolume(float value)
    {
        // Receives the music slider value forwarded by the settings panel and passes it through
        // without clamping.
        audioManager.Volume = value;
    }
    /// <summary>
    /// Sets the volume to the chosen amount
    /// </summary>
    /// <param name="value">float value for the volume</param>
    private void SetEffectsVolume(float value)
    {
        audioManager.EffectsVolume = value;
    }

    private void OnQuitButtonPressed()
    {
        Application.Quit();
    }
}
