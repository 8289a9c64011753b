/*
 * Drives the in-game HUD: the level title, the tutorial panels, the looted-item slot, the settings
 * and undo buttons and the joystick. It registers for six event types and two button listeners in
 * Awake and removes each of them in OnDestroy. Init reads the level name and index from
 * LevelManager, so it needs the current level to be set first. The undo button's interactable
 * state is re-read from CommandManager when play resumes and after undo and slide events.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using RibotFramework;
public class UIManagerGame : MonoBehaviour, IEventHandler<OnItemLooted>, IEventHandler<OnGameStateChanged>, 
    IEventHandler<OnRestartLevel>, IEventHandler<OnCancelPressed>, IEventHandler<OnBlockSlideAfterMath>, IEventHandler<OnSlideCancelled>
{    
    [SerializeField] private Button btnSettings;
    [SerializeField] private GameObject settingsCanvas;
    [SerializeField] private GameObject joystick;
    [SerializeField] private Button btnCancel;
    [SerializeField] private Image inventory;
    [SerializeField] private Text levelTitle;

    [SerializeField] private GameObject tuto1, tuto2, tuto3, tuto4, tuto5, tuto6, tuto7;
    
    private void Awake()
    {
        this.Subscribe<OnItemLooted>();
        this.Subscribe<OnGameStateChanged>();
        this.Subscribe<OnRestartLevel>();
        this.Subscribe<OnCancelPressed>();
        this.Subscribe<OnBlockSlideAfterMath>();
        this.Subscribe<OnSlideCancelled>();

        btnSettings.onClick.AddListener(OpenSettingsClick);
        btnCancel.onClick.AddListener(CancelLastMoveClick);
        // Starts disabled; the handlers below enable it only once CommandManager reports that a
        // cancel is available.
        btnCancel.interactable = false;
    }

    private void OnDestroy()
    {
        this.Unsubscribe<OnItemLooted>();
        this.Unsubscribe<OnGameStateChanged>();
        this.Unsubscribe<OnRestartLevel>();
        this.Unsubscribe<OnCancelPressed>();
        this.Unsubscribe<OnBlockSlideAfterMath>();
        this.Unsubscribe<OnSlideCancelled>();
        btnSettings.onClick.RemoveListener(OpenSettingsClick);
        btnCancel.onClick.RemoveListener(CancelLastMoveClick);
    }

    public void Init()
    {
        levelTitle.text = LevelManager.Instance.CurrentLevelInfos.LevelName;

        // Every panel is hidden first, so at most one tutorial shows after Init.
        tuto1.SetActive(false);
        tuto2.SetActive(false);
        tuto3.SetActive(false);
        tuto4.SetActive(false);
        tuto5.SetActive(false);
        tuto6.SetActive(false);
        tuto7.SetActive(false);
        
        // Only indexes 0, 1, 4, 6, 7, 11 and 13 show a tutorial, mapped in order to tuto1 through
        // tuto7; for example, index 6 shows tuto4 and index 5 shows none.
        if (LevelManager.Instance.CurrentLevelInfos.LevelIndex == 0)
        {
            tuto1.SetActive(true);
        }
        else if (LevelManager.Instance.CurrentLevelInfos.LevelIndex == 1)
        {
            tuto2.SetActive(true);
        }
        else if (LevelManager.Instance.CurrentLevelInfos.LevelIndex == 4)
        {
            tuto3.SetActive(true);
        }
        else if (LevelManager.Instance.CurrentLevelInfos.LevelIndex == 6)
        {
            tuto4.SetActive(true);
        }
        else if (LevelManager.Instance.CurrentLevelInfos.LevelIndex == 7)
        {
            tuto5.SetActive(true);
        }
        else if (LevelManager.Instance.CurrentLevelInfos.LevelIndex == 11)
        {
            tuto6.SetActive(true);
        }
        else if (LevelManager.Instance.CurrentLevelInfos.LevelIndex == 13)
        {
            tuto7.SetActive(true);
        }
    }
    
    private void OpenSettingsClick()
    {
        // Requests the pause through an event instead of changing game state here, then reveals
        // the settings canvas.
        this.Publish(new OnPauseGame(true));
        settingsCanvas.SetActive(true);
    }
    
    private void CancelLastMoveClick()
    {
        // This object is also subscribed to OnCancelPressed, so its own handler below re-reads
        // whether another cancel is possible.
        this.Publish(new OnCancelPressed());
    }

    void IEventHandler<OnItemLooted>.Handle(OnItemLooted @event)
    {
        // None means the slot was emptied, so the image is hidden and its sprite cleared instead
        // of looking up an icon.
        if (@event.ItemType == Tile.ItemType.None)
        {
            inventory.gameObject.SetActive(false);
            inventory.sprite = null;
            return;
        }
        
        inventory.sprite = AssetsContainer.Instance.GetInventoryItem(@event.ItemType);
        inventory.gameObject.SetActive(true);
        
    }

    void IEventHandler<OnGameStateChanged>.Handle(OnGameStateChanged @event)
    {
        // Switches on the static GameSceneManager.GameState, not on the event's contents; Paused
        // changes nothing, and Loading has no case.
        switch (GameSceneManager.GameState)
        {
            case GameStates.Stopped:
                settingsCanvas.SetActive(false);
                joystick.SetActive(false);
                btnCancel.gameObject.SetActive(false);
                break;
            case GameStates.Paused:
                break;
            case GameStates.Play:
                btnSettings.gameObject.SetActive(true);
                joystick.SetActive(true);
                btnCancel.gameObject.SetActive(true);
                // Set on each return to Play so the button matches what CommandManager allows at
                // that moment.
                btnCancel.interactable = CommandManager.Instance.CancelAvailable();
                break;
        }
    }

    void IEventHandler<OnRestartLevel>.Handle(OnRestartLevel @event)
    {
        // A restart turns the button off without asking CommandManager.
        btnCancel.interactable = false;
    }
    
    void IEventHandler<OnCancelPressed>.Handle(OnCancelPressed @event)
    {
        // After an undo, the button stays usable only if CommandManager still reports a move to
        // cancel.
        btnCancel.interactable = CommandManager.Instance.CancelAvailable();
    }
    
    void IEventHandler<OnBlockSlideAfterMath>.Handle(OnBlockSlideAfterMath @event)
    {
        btnCancel.interactable = CommandManager.Instance.CancelAvailable();
    }
    
    void IEventHandler<OnSlideCancelled>.Handle(OnSlideCancelled @event)
    {
        btnCancel.interactable = CommandManager.Instance.CancelAvailable();
    }
}
