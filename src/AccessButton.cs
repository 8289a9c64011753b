using RibotFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One button of the editor's tile options: shows its sprite and publishes OnTileAccessSelected on click.
/// </summary>
[RequireComponent(typeof(Button))]
public class AccessButton : MonoBehaviour
{
    private CardinalPoints accessType;

    public void Init(CardinalPoints accessType, Sprite sprite)
    {
        this.accessType = accessType;
        GetComponent<Image>().sprite = sprite;
        GetComponent<Button>().onClick.AddListener(OnButtonPressed);
    }

    private void OnButtonPressed()
    {
        this.Publish(new OnTileAccessSelected(accessType));
    }
}
