using RibotFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One button of the editor's tile options: shows its sprite and publishes OnTileItemSelected on click.
/// </summary>
[RequireComponent(typeof(Button))]
public class ItemButton : MonoBehaviour
{
    private Tile.ItemType itemType;

    public void Init(Tile.ItemType itemType, Sprite sprite)
    {
        this.itemType = itemType;
        GetComponent<Image>().sprite = sprite;
        GetComponent<Button>().onClick.AddListener(OnButtonPressed);
    }

    private void OnButtonPressed()
    {
        this.Publish(new OnTileItemSelected(itemType));
    }
}
