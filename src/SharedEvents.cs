/*
 * Event messages shared across scenes, most carrying a single read-only value; the alias below
 * picks RibotFramework's Event over UnityEngine's class of the same name.
 */
using UnityEngine;
using RibotFramework;

using Event = RibotFramework.Event;

/// <summary>
/// Events shared by gameplay.
/// </summary>
public class OnGameStateChanged : Event
{
}

public class OnItemLooted : Event
{
    public Tile.ItemType ItemType { get; private set; }

    public OnItemLooted(Tile.ItemType itemType)
    {
        ItemType = itemType;
    }
}

public class OnHeroDied : Event
{

}

/// <summary>
/// Published by EditorSceneManager.RestartLevel after the puzzle is rebuilt.
/// </summary>
public class OnRestartLevel : Event
{
}

public class OnSlideCancelled : Event
{

}

public class OnLevelsLoaded : Event
{

}

/// <summary>
/// Published by EditorPuzzleBehaviour whenever the tile options are shown or hidden.
/// </summary>
public class OnEditorBlockOptionsTriggered : Event
{
    public bool Show { get; private set; }

    public OnEditorBlockOptionsTriggered(bool show)
    {
        Show = show;
    }
}

/// <summary>
/// Carries the editor block that was pressed.
/// </summary>
public class OnBlockPressed : Event
{
    /// <summary>
    /// Typed as EditorBlock, which SelectBlock relies on when it fills the selection.
    /// </summary>
    public EditorBlock Block { get; private set; }

    public OnBlockPressed(EditorBlock block)
    {
        Block = block;
    }
}

public class OnBlockSlideStarted : Event
{
    public GameBlock Block { get; private set; }

    public OnBlockSlideStarted(GameBlock block)
    {
        Block = block;
    }
}

/// <summary>
/// Records a finished slide: the old and new grid coordinates, plus the block's original position,
/// its original sorting order and the target direction.
/// </summary>
public class OnBlockSlideEnded : Event
{
    public GameBlock Block { get; private set; }
    public Vector2Int PreviousCoord { get; private set; }
    public Vector2Int NewCoord { get; private set; }
    public Vector3 OriginalPosition { get; private set; }
    public int OriginalSortingOrder { get; private set; }
    public CardinalPoints TargetDirection { get; private set; }

    public OnBlockSlideEnded(GameBlock block, Vector2Int originalCoord, Vector2Int newCoord, Vector3 originalPosition, int originalSortingOrder, CardinalPoints targetDirection)
    {
        Block = block;
        PreviousCoord = originalCoord;
        NewCoord = newCoord;
        OriginalPosition = originalPosition;
        OriginalSortingOrder = originalSortingOrder;
        TargetDirection = targetDirection;
    }
}

public class OnBlockSlideAfterMath : Event
{

}
