/*
 * Board block used in the level editor, where clicks select it and setters edit the tile data and
 * its visuals together. Init adds a can-move marker and dims missing tiles, and Focus enlarges the
 * block and raises its draw order. Each setter writes to the Tile first and then refreshes the
 * matching sprite, marker or colour.
 */
using RibotFramework;
using UnityEngine;

using UnityEngine.UI;

public class EditorBlock : Block
{
    [SerializeField] private SpriteRenderer canMoveMarkSlot;

    private void OnMouseUp()
    {
        // Clicks are forwarded as an event; the block does not handle selection itself.
        this.Publish(new OnBlockPressed(this));
    }

    public override void Init(Vector2Int startingCoord, Tile tile,
        Sprite floorSprite, Sprite accessSprite, Sprite itemSprite, int sortingOrder)
    {
        base.Init(startingCoord, tile, floorSprite, accessSprite, itemSprite, sortingOrder);
        canMoveMarkSlot.gameObject.SetActive(tile.canMove);
        // Sits ten orders above the floor, so above the item slot at plus three.
        canMoveMarkSlot.sortingOrder = sortingOrder + 10;
        if (tile.isMissing)
            floorSlot.color = new Color(1, 1, 1, 0.3f);
    }

    public void Focus(bool focus)
    {
        if (focus)
        {
            int maxIndexToShift = transform.childCount - 1;
            transform.localScale = Vector3.one * 1.2f;
            // Raises by childCount - 1 when focused but lowers by childCount - 2 when unfocused;
            // with three children that is plus 2, then minus 1.
            SortingOrder = SortingOrder + maxIndexToShift;
        }
        else
        {
            int maxIndexToShift = transform.childCount - 2;
            transform.localScale = Vector3.one;
            SortingOrder = SortingOrder - maxIndexToShift;
        }
    }

    public void SetTileCanMove(bool canMove)
    {
        Tile.canMove = canMove;
        canMoveMarkSlot.gameObject.SetActive(canMove);
        // Redraws the floor because GetFloor picks a different stone or wood sprite depending on
        // canMove.
        SetTileFloor(Tile.Floor);
    }

    public void SetTileFloor(Tile.FloorType floorType)
    {
        Tile.SetFloorType(floorType);
        floorSlot.sprite = AssetsContainer.Instance.GetFloor(floorType, Tile.canMove);
    }

    public void SetTileIsMissing(bool isMissing)
    {
        Tile.isMissing = isMissing;
        // Missing tiles are drawn at 30% opacity, the same dimming Init applies.
        if (isMissing)
            floorSlot.color = new Color(1, 1, 1, 0.3f);
        else
            floorSlot.color = new Color(1, 1, 1, 1);
    }

    public void SetTileAccess(CardinalPoints accessType)
    {
        Tile.SetAccessType(accessType);
        accessSlot.sprite = AssetsContainer.Instance.GetAccess(accessType);
    }
}
