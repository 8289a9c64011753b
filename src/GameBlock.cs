/*
 * A puzzle block that the player can drag toward one assigned neighbour, the TargetBlock. Setting
 * the target records that block's position and a diagonal pair of directions. Init must run before
 * any drag because it creates the GameBlockLogic and stores the puzzle manager. A drag runs
 * through the three pointer handlers in order. The begin handler stores the pointer's offset from
 * the block and hands off to GameBlockLogic, which moves this block and its target together.
 * During the drag, GetFinalMovingOffset keeps the block between its pre-drag position and the
 * target's original position. The end handler lets the logic snap the block to the nearer end and
 * publishes OnBlockSlideEnded. The isMoving flag makes the drag and end handlers act only after an
 * accepted begin.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using RibotFramework;

public class GameBlock : Block, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Shown only while a target is set, and drawn two sorting orders above the block.
    /// </summary>
    [SerializeField] protected SpriteRenderer movableTileSlot;
    /// <summary>
    /// Detached from the block in Init, so it stays put in the world while the block slides;
    /// OnDestroy removes it by hand because it is no longer a child.
    /// </summary>
    [SerializeField] private SpriteRenderer printSlot;

    /// <summary>
    /// Holds a pair of flags such as S|E rather than a single point, so IsDirectionValid returns
    /// false for it.
    /// </summary>
    public CardinalPoints TargetDirection { get; private set; }
    private GameBlock _targetBlock;
    public GameBlock TargetBlock
    {
        get
        {
            return _targetBlock;
        }
        set
        {
            // On a tile that cannot move, every assignment is ignored, including null, so the old
            // target and direction stay.
            if (!Tile.canMove)
                return;

            _targetBlock = value;
            if (value != null)
            {
                TargetOriginalPosition = value.transform.position;

                // The x coordinates are compared first and y only when they are equal. For
                // example, this block at (2,3) with the target at (3,3) gives S|E. The same target
                // at (2,4) gives S|W, and equal coordinates give N|E.
                if (value.Coord.x > Coord.x)
                    TargetDirection = CardinalPoints.S | CardinalPoints.E;
                else if (value.Coord.x < Coord.x)
                    TargetDirection = CardinalPoints.N | CardinalPoints.W;
                else if (value.Coord.y > Coord.y)
                    TargetDirection = CardinalPoints.S | CardinalPoints.W;
                else
                    TargetDirection = CardinalPoints.N | CardinalPoints.E;
                movableTileSlot.gameObject.SetActive(true);
            }
            else
            {
                TargetDirection = CardinalPoints.None;
                movableTileSlot.gameObject.SetActive(false);
            }
        }
    }
    public GameBlock LinkedBlock { get; private set; }

    /// <summary>
    /// Set by GameBlockLogic.BeginDrag to the position before the drag. It is used as one clamp
    /// bound and as the snap-back point, and it is reported in the slide-ended event.
    /// </summary>
    public Vector3 previousPos = Vector3.zero;
    public Vector2Int previousCoord = Vector2Int.zero;
    public struct Infos
    {
        public Vector3 pos;
        public int sortingOrder;
        public Infos(Vector3 pos, int sortingOrder)
        {
            this.pos = pos;
            this.sortingOrder = sortingOrder;
        }
    }

    private Camera _mainCamera;
    /// <summary>
    /// Offset from the block's position to the pointer at drag start; subtracting it from the
    /// pointer keeps the block from jumping under the cursor.
    /// </summary>
    public float startPosX;
    public float startPosY;
    /// <summary>
    /// Captured when a non-null TargetBlock is assigned; it is the far end of the slide and the
    /// other clamp bound.
    /// </summary>
    public Vector3 TargetOriginalPosition { get; private set; } = Vector3.zero;
    public int previousSortingOrder;
    private GamePuzzleManager gamePuzzleManager;

    public Camera MainCamera
    {
        get
        {
            // Resolved from the registry on first use and cached after that.
            if (_mainCamera == null)
                _mainCamera = RibotController.Instance.Registry.Resolve<Camera>();
            return _mainCamera;
        }
    }
    public GameBlockLogic gameBlockLogic;
    public override int SortingOrder
    {
        get
        {
            // Read from floorSlot, while the setter goes through the base class and also lifts
            // movableTileSlot to value + 2.
            return floorSlot.sortingOrder;
        }
        set
        {
            base.SortingOrder = value;
            movableTileSlot.sortingOrder = value + 2;
        }
    }

    private bool isMoving = false;

    private void OnDestroy()
    {
        if (printSlot != null)
            Destroy(printSlot.gameObject);
    }

    public void Init(GamePuzzleManager gamePuzzleManager, Vector2Int startingCoord, Tile tile, Sprite floorSprite, Sprite accessSprite, Sprite itemSprite, int sortingOrder)
    {
        base.Init(startingCoord, tile, floorSprite, accessSprite, itemSprite, sortingOrder);
        this.gamePuzzleManager = gamePuzzleManager;
        // A tile with no floor hides its print when it cannot move. If the tile is missing, its
        // floor is drawn at 20% alpha; otherwise the floor sprite is turned off.
        if (tile.Floor == Tile.FloorType.None)
        {
            if (!tile.canMove)
                printSlot.gameObject.SetActive(false);
            if (tile.isMissing)
                floorSlot.color = new Color(1f, 1f, 1f, 0.20f);
            else
                floorSlot.enabled = false;
        }
        // Light prefabs are parented under itemSlot, so they follow the block.
        if (tile.Item == Tile.ItemType.Lantern)
            GameObject.Instantiate(AssetsContainer.Instance.GetCandleLight(), itemSlot.transform);
        if (tile.Item == Tile.ItemType.End)
            GameObject.Instantiate(AssetsContainer.Instance.GetEndOfLevelLight(), itemSlot.transform);
        if (tile.Item == Tile.ItemType.TeleportHorizontal || tile.Item == Tile.ItemType.TeleportVertical)
            GameObject.Instantiate(AssetsContainer.Instance.GetTeleportLight(), itemSlot.transform);
        // Must come after the checks above, which may deactivate printSlot while it is still a
        // child.
        printSlot.transform.SetParent(null);
        previousSortingOrder = SortingOrder;
        gameBlockLogic = new GameBlockLogic(this);
    }

    /// <summary>
    /// Returns true only for blocks one step apart on one axis whose facing openings both exist.
    /// For example, this block at (1,2) and the other at (2,2) gives W, which needs E on this tile
    /// and W on the other. The x axis is checked first and y only when the x values are equal.
    /// </summary>
    public bool IsCommunicating(Block block)
    {
        CardinalPoints direction;
        if (Coord.x < block.Coord.x)
        {
            if (block.Coord.x - Coord.x > 1)
                return false;
            direction = CardinalPoints.W;
        }
        else if (Coord.x > block.Coord.x)
        {
            if (Coord.x - block.Coord.x > 1)
                return false;
            direction = CardinalPoints.E;
        }
        else if (Coord.y < block.Coord.y)
        {
            if (block.Coord.y - Coord.y > 1)
                return false;
            direction = CardinalPoints.N;
        }
        else if (Coord.y > block.Coord.y)
        {
            if (Coord.y - block.Coord.y > 1)
                return false;
            direction = CardinalPoints.S;
        }
        else
        {
            // Same coordinates: a block does not communicate with its own cell.
            return false;
        }

        switch (direction)
        {
            case CardinalPoints.N:
                if (!Tile.Access.HasFlag(CardinalPoints.S) || !block.Tile.Access.HasFlag(CardinalPoints.N))
                    return false;
                break;
            case CardinalPoints.S:
                if (!Tile.Access.HasFlag(CardinalPoints.N) || !block.Tile.Access.HasFlag(CardinalPoints.S))
                    return false;
                break;
            case CardinalPoints.E:
                if (!Tile.Access.HasFlag(CardinalPoints.W) || !block.Tile.Access.HasFlag(CardinalPoints.E))
                    return false;
                break;
            case CardinalPoints.W:
                if (!Tile.Access.HasFlag(CardinalPoints.E) || !block.Tile.Access.HasFlag(CardinalPoints.W))
                    return false;
                break;
            case CardinalPoints.None:
                return false;
            case CardinalPoints.All:
                return false;
        }
        return true;
    }

    public void SetLinkedBlock(GameBlock block)
    {
        LinkedBlock = block;
    }

    /// <summary>
    /// Also resets previousSortingOrder, so the next drag snapshot and any swap read the new order.
    /// </summary>
    public void ResetCoord(Vector2Int newCoord, Vector3 newPos, int newSortingOrder)
    {
        Coord = newCoord;
        transform.position = newPos;
        SortingOrder = newSortingOrder;
        previousSortingOrder = SortingOrder;
    }

    /// <summary>
    /// Takes the pointer in world space minus the start offset as the wanted position and clamps
    /// each axis between previousPos and TargetOriginalPosition. TargetDirection decides which
    /// bound is upper and which is lower. For example, in the N|W case with previousPos (0,0) and
    /// target (-1,0.5), a wanted (0.3,0.7) becomes (0,0.5). The result is returned as a delta from
    /// the current position.
    /// </summary>
    private Vector2 GetFinalMovingOffset()
    {
        float x = 0;
        float y = 0;

        Vector3 mousePos = Input.mousePosition;
        mousePos = MainCamera.ScreenToWorldPoint(mousePos);
        switch (TargetDirection)
        {
            case (CardinalPoints.N | CardinalPoints.W):
                if ((mousePos.x - startPosX) > previousPos.x)
                    x = previousPos.x;
                else if ((mousePos.x - startPosX) < TargetOriginalPosition.x)
                    x = TargetOriginalPosition.x;
                else
                    x = mousePos.x - startPosX;
                if ((mousePos.y - startPosY) < previousPos.y)
                    y = previousPos.y;
                else if ((mousePos.y - startPosY) > TargetOriginalPosition.y)
                    y = TargetOriginalPosition.y;
                else
                    y = mousePos.y - startPosY;
                break;
            case (CardinalPoints.N | CardinalPoints.E):
                if ((mousePos.x - startPosX) < previousPos.x)
                    x = previousPos.x;
                else if ((mousePos.x - startPosX) > TargetOriginalPosition.x)
                    x = TargetOriginalPosition.x;
                else
                    x = mousePos.x - startPosX;
                if ((mousePos.y - startPosY) < previousPos.y)
                    y = previousPos.y;
                else if ((mousePos.y - startPosY) > TargetOriginalPosition.y)
                    y = TargetOriginalPosition.y;
                else
                    y = mousePos.y - startPosY;
                break;
            case (CardinalPoints.S | CardinalPoints.W):
                if ((mousePos.x - startPosX) > previousPos.x)
                    x = previousPos.x;
                else if ((mousePos.x - startPosX) < TargetOriginalPosition.x)
                    x = TargetOriginalPosition.x;
                else
                    x = mousePos.x - startPosX;
                if ((mousePos.y - startPosY) > previousPos.y)
                    y = previousPos.y;
                else if ((mousePos.y - startPosY) < TargetOriginalPosition.y)
                    y = TargetOriginalPosition.y;
                else
                    y = mousePos.y - startPosY;
                break;
            case (CardinalPoints.S | CardinalPoints.E):
                if ((mousePos.x - startPosX) < previousPos.x)
                    x = previousPos.x;
                else if ((mousePos.x - startPosX) > TargetOriginalPosition.x)
                    x = TargetOriginalPosition.x;
                else
                    x = mousePos.x - startPosX;
                if ((mousePos.y - startPosY) > previousPos.y)
                    y = previousPos.y;
                else if ((mousePos.y - startPosY) < TargetOriginalPosition.y)
                    y = TargetOriginalPosition.y;
                else
                    y = mousePos.y - startPosY;
                break;
        }

        // The Vector3 difference is narrowed to Vector2, dropping z.
        Vector2 finalOffset = new Vector3(x, y) - transform.position;
        return finalOffset;
    }

    public Vector2 GetTeleportPosition()
    {
        // Item slot position raised 0.25 world units on y.
        return new Vector2(itemSlot.transform.position.x, itemSlot.transform.position.y + 0.25f);
    }


    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        // A drag is refused when there is no target, when the manager disallows moves, or when a
        // slide is already running.
        if (TargetBlock == null || !gamePuzzleManager.CanMoveBlock() || isMoving) return;

        Vector3 mousePos = Input.mousePosition;
        mousePos = MainCamera.ScreenToWorldPoint(mousePos);
        // These locals shadow the fields; the fields are set inside gameBlockLogic.BeginDrag.
        float startPosX = mousePos.x - transform.position.x;
        float startPosY = mousePos.y - transform.position.y;
        gameBlockLogic.BeginDrag(startPosX, startPosY);

        isMoving = true;
        // GameHeroManager handles this event by halting hero updates and moves until the slide
        // ends.
        this.Publish(new OnBlockSlideStarted(this));
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        if (TargetBlock == null || !gamePuzzleManager.CanMoveBlock() || !isMoving) return;
        gameBlockLogic.OnDrag(GetFinalMovingOffset());
    }

    void IEndDragHandler.OnEndDrag(PointerEventData eventData)
    {
        if (TargetBlock == null || !gamePuzzleManager.CanMoveBlock() || !isMoving) return;

        // Read before EndDrag, which may overwrite previousSortingOrder with the target's order on
        // a swap, so the event carries the pre-drag order.
        var lastSortingOrder = previousSortingOrder;
        var endOfDragCoord = gameBlockLogic.EndDrag();
        previousSortingOrder = SortingOrder;
        isMoving = false;
        this.Publish(new OnBlockSlideEnded(this, previousCoord, endOfDragCoord, previousPos, lastSortingOrder, TargetDirection));
    }
}
