/*
 * Level-editor HUD that switches between level-wide controls and tile options and reports saves.
 * Save and Save As both call the level manager's save method and differ only in the flag they
 * pass. It subscribes to restart, save and block-options events. A block-options event switches
 * the view, a restart resets it, and a save shows a four-second notice with the level name. Event
 * subscriptions and button listeners added in Start are removed in OnDestroy.
 */
using System.Collections;
using RibotFramework;
using UnityEngine;
using UnityEngine.UI;

public class UIManagerEditor : MonoBehaviour,
    IEventHandler<OnRestartLevel>, IEventHandler<OnLevelSaved>, IEventHandler<OnEditorBlockOptionsTriggered>
{
    [SerializeField] private Text levelSavedText;
    [SerializeField] private Button saveAsButton;
    [SerializeField] private Button saveButton;
    [SerializeField] private GameObject panelSettings;
    [SerializeField] private GameObject tileOptions;
    [SerializeField] private GameObject levelSizeControllerPanel;

    private void Start()
    {
        saveButton.onClick.AddListener(OnSaveClick);
        saveAsButton.onClick.AddListener(OnSaveAsClick);

        this.Subscribe<OnRestartLevel>();
        this.Subscribe<OnLevelSaved>();
        this.Subscribe<OnEditorBlockOptionsTriggered>();

        HandleDisplay(false);
    }
    private void OnDestroy()
    {
        this.Unsubscribe<OnRestartLevel>();
        this.Unsubscribe<OnLevelSaved>();
        this.Unsubscribe<OnEditorBlockOptionsTriggered>();

        saveButton.onClick.RemoveListener(OnSaveClick);
        saveAsButton.onClick.RemoveListener(OnSaveAsClick);
        saveButton = null;
        saveAsButton = null;
    }

    private void OnSaveClick() 
    { 
        LevelManager.Instance.SaveCurrentLevel(false);
    }
    private void OnSaveAsClick()
    {
        LevelManager.Instance.SaveCurrentLevel(true);
    }

    private void OnSettingsClick()
    {
        panelSettings.SetActive(!panelSettings.activeSelf);
    }

    /// <summary>
    /// With a block selected, only the tile options show; otherwise the tile options hide and the
    /// save buttons and level size panel appear. Start calls this with false, so the editor opens
    /// in the level-wide view.
    /// </summary>
    public void HandleDisplay(bool blockSelected)
    {
        tileOptions.SetActive(blockSelected);
        saveButton.gameObject.SetActive(!blockSelected);
        saveAsButton.gameObject.SetActive(!blockSelected);
        levelSizeControllerPanel.SetActive(!blockSelected);
    }

    IEnumerator DisplayLevelSaved(string levelName)
    {
        levelSavedText.text = "New level saved as\n" + levelName;
        levelSavedText.gameObject.SetActive(true);

        // Overlapping saves start separate coroutines, and whichever timer ends first hides the
        // notice.
        yield return new WaitForSeconds(4);

        levelSavedText.gameObject.SetActive(false);
    }

    void IEventHandler<OnLevelSaved>.Handle(OnLevelSaved @event)
    {
        StartCoroutine(DisplayLevelSaved(@event.LevelName));
    }

    void IEventHandler<OnRestartLevel>.Handle(OnRestartLevel @event)
    {
        // A restart closes the settings panel and returns to the level-wide controls.
        panelSettings.SetActive(false);
        HandleDisplay(false);
    }

    void IEventHandler<OnEditorBlockOptionsTriggered>.Handle(OnEditorBlockOptionsTriggered @event)
    {
        HandleDisplay(@event.Show);
    }
}
