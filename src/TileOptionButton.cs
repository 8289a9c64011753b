using RibotFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One button of the editor's tile options: shows its sprite and, on click, publishes the event
/// that selects its value for the selected blocks.
/// </summary>
[RequireComponent(typeof(Button))]
public abstract class TileOptionButton<T, TEvent> : MonoBehaviour where TEvent : Event
{
    private T value;

    public void Init(T value, Sprite sprite)
    {
        this.value = value;
        GetComponent<Image>().sprite = sprite;
        GetComponent<Button>().onClick.AddListener(OnButtonPressed);
    }

    protected abstract TEvent Selected(T value);

    private void OnButtonPressed()
    {
        this.Publish(Selected(value));
    }
}
