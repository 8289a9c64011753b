/*
 * Visual cell of the board, drawing a tile's floor, access and item as three stacked sprite
 * renderers. The floor renderer is taken from the block's own GameObject in Awake, and Init then
 * assigns the coordinate, the tile, the draw order and the three sprites. SetTileItem changes the
 * tile data and its item sprite together, using AssetsContainer to pick the sprite.
 */
using RibotFramework;
using UnityEngine;
using UnityEngine.UI;

public class Block : MonoBehaviour
{
    [SerializeField] protected SpriteRenderer accessSlot;
    [SerializeField] protected SpriteRenderer itemSlot;
    [SerializeField] protected Text coordText;

    public Vector2Int _coord;
    public Vector2Int Coord
    {
        get => _coord;
        set
        {
            _coord = value;
        }
    }

    public Tile Tile { get; private set; }

    /// <summary>
    /// Getting reads the floor order. Setting to 10 places floor at 10, access at 11 and item at
    /// 13, so access always draws above floor and item above both.
    /// </summary>
    public virtual int SortingOrder
    {
        get => floorSlot.sortingOrder;
        set
        {
            floorSlot.sortingOrder = value;
            accessSlot.sortingOrder = value + 1;
            itemSlot.sortingOrder = value + 3;
        }
    }

    [HideInInspector] public SpriteRenderer floorSlot;

    protected void Awake()
    {
        // Init writes to floorSlot, so it depends on this having run first.
        floorSlot = GetComponent<SpriteRenderer>();
    }

    public virtual void Init(Vector2Int startingCoord, Tile tile, Sprite floorSprite, Sprite accessSprite, Sprite itemSprite, int sortingOrder)
    {
        Coord = startingCoord;
        Tile = tile;
        SortingOrder = sortingOrder;
        floorSlot.sprite = floorSprite;
        accessSlot.sprite = accessSprite;
        itemSlot.sprite = itemSprite;
    }

    public void SetTileItem(Tile.ItemType itemType)
    {
        // Updates the tile data first, then redraws the item slot from AssetsContainer so the two
        // stay matched.
        Tile.SetItemType(itemType);
        itemSlot.sprite = AssetsContainer.Instance.GetItem(itemType);
    }
}
