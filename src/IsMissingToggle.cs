/*
 * Shows and edits the selected block's isMissing flag through a Toggle. User clicks publish
 * OnIsMissingTileSelected, while OnBlockSelected events set the toggle without notifying, so a
 * selection never publishes a change back.
 */
using UnityEngine;
using UnityEngine.UI;
using RibotFramework;

[RequireComponent(typeof(Toggle))]
public class IsMissingToggle : MonoBehaviour, IEventHandler<OnBlockSelected>
{
    Toggle toggle;

    private void Awake()
    {
        toggle = GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(OnValueChanged);
        this.Subscribe<OnBlockSelected>();
    }

    private void OnValueChanged(bool value)
    {
        this.Publish(new OnIsMissingTileSelected(value));
    }

    private void OnDestroy()
    {
        this.Unsubscribe<OnBlockSelected>();
        toggle.onValueChanged.RemoveListener(OnValueChanged);
        toggle = null;
    }

    void IEventHandler<OnBlockSelected>.Handle(OnBlockSelected @event)
    {
        // With no block selected the toggle shows off.
        toggle.SetIsOnWithoutNotify(@event.BlockSelected != null ? @event.BlockSelected.Tile.isMissing : false);
    }
}
