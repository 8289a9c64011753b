using RibotFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One button of the editor's tile options: shows its sprite and publishes OnTileFloorSelected on click.
/// </summary>
[RequireComponent(typeof(Button))]
public class FloorButton : MonoBehaviour
{
    private Tile.FloorType floorType;

    public void Init(Tile.FloorType floorType, Sprite sprite)
    {
        this.floorType = floorType;
        GetComponent<Image>().sprite = sprite;
        GetComponent<Button>().onClick.AddListener(OnButtonPressed);
    }

    private void OnButtonPressed()
    {
        this.Publish(new OnTileFloorSelected(floorType));
    }
}
