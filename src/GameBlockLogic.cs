/*
 * Carries out the drag steps for one GameBlock and forwards each step to that block's TargetBlock
 * logic, so the pair move as one. BeginDrag records the pre-drag state, moves the sorting order
 * toward the target's and scales the block up. OnDrag adds the same delta to both blocks. EndDrag
 * snaps the block to whichever end it is closer to and returns the resulting coordinate.
 */
using UnityEngine;
using RibotFramework;

public class GameBlockLogic
{
    private readonly GameBlock blockParent;

    public GameBlockLogic(GameBlock blockParent)
    {
        this.blockParent = blockParent;
    }

    public void BeginDrag(float startPosX, float startPosY)
    {
        if (blockParent.TargetBlock == null) return;

        blockParent.previousCoord = blockParent.Coord;
        blockParent.previousPos = blockParent.transform.position;
        blockParent.previousSortingOrder = blockParent.SortingOrder;
        // Moves halfway toward the target's order with integer division; for orders 10 and 4 the
        // result is 10 - 3 = 7.
        if (blockParent.SortingOrder > blockParent.TargetBlock.SortingOrder)
            blockParent.SortingOrder -= (blockParent.SortingOrder - blockParent.TargetBlock.SortingOrder) / 2;
        else
            blockParent.SortingOrder += (blockParent.TargetBlock.SortingOrder - blockParent.SortingOrder) / 2;

        blockParent.startPosX = startPosX;
        blockParent.startPosY = startPosY;
        blockParent.transform.localScale = Vector3.one * 1.1f;
        // The target gets its own position as start offset. If the target has no TargetBlock, its
        // BeginDrag returns at once, but OnDrag below still moves it.
        blockParent.TargetBlock.gameBlockLogic.BeginDrag(blockParent.TargetBlock.transform.position.x, blockParent.TargetBlock.transform.position.y);
    }

    public void OnDrag(Vector3 offset)
    {
        blockParent.transform.position += offset;

        if (blockParent.TargetBlock != null)
        {
            blockParent.TargetBlock.gameBlockLogic.OnDrag(offset);
        }
    }

    public Vector2Int EndDrag()
    {
        if (blockParent.TargetBlock == null) return blockParent.Coord;

        // For example, previousPos (0,0), target (1,0.5) and block at (0.6,0.3) give about 0.67 to
        // the start and 0.45 to the target, so the block snaps to the target. A tie also goes to
        // the target.
        float offsetDistanceFromStart = Vector3.Distance(blockParent.transform.position, blockParent.previousPos);
        float offsetDistanceFromTarget = Vector3.Distance(blockParent.transform.position, blockParent.TargetOriginalPosition);
        Vector2Int endDragPosition = blockParent.Coord;

        blockParent.transform.localScale = Vector3.one;
        if (offsetDistanceFromStart < offsetDistanceFromTarget)
        {
            blockParent.transform.position = blockParent.previousPos;
            blockParent.SortingOrder = blockParent.previousSortingOrder;
        }
        else
        {
            blockParent.transform.position = blockParent.TargetOriginalPosition;
            blockParent.Coord = blockParent.TargetBlock.Coord;
            endDragPosition = blockParent.TargetBlock.Coord;
            // Takes the order the target recorded in its own BeginDrag.
            blockParent.SortingOrder = blockParent.TargetBlock.previousSortingOrder;
            blockParent.previousSortingOrder = blockParent.TargetBlock.previousSortingOrder;
        }
        // Forwarded after this block has decided; the target's returned coordinate is ignored.
        blockParent.TargetBlock.gameBlockLogic.EndDrag();
        return endDragPosition;
    }
}
