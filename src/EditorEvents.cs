/*
 * Event messages for the level editor, each a small immutable carrier of one value set in its
 * constructor and read through a read-only property. Publishers and handlers meet on the
 * RibotFramework bus: EditorPuzzleBehaviour applies the floor, access, item, can-move and
 * is-missing events to every selected block, and EditorHeroManager applies the hero spawn event.
 */
using RibotFramework;

public class OnLevelLoaded : Event
{
    public LevelInfos LevelInfos { get; private set; }

    public OnLevelLoaded(LevelInfos levelInfos)
    {
        LevelInfos = levelInfos;
    }
}

/// <summary>
/// Published by EditorPuzzleBehaviour after every press, including a press that deselects the
/// block.
/// </summary>
public class OnBlockSelected : Event
{
    public Block BlockSelected { get; private set; }

    public OnBlockSelected(Block blockSelected)
    {
        BlockSelected = blockSelected;
    }
}

public class OnTileFloorSelected : Event
{
    public Tile.FloorType FloorType { get; private set; }

    public OnTileFloorSelected(Tile.FloorType floorType)
    {
        FloorType = floorType;
    }
}

public class OnTileAccessSelected : Event
{
    public CardinalPoints AccessType { get; private set; }

    public OnTileAccessSelected(CardinalPoints accessType)
    {
        AccessType = accessType;
    }
}

public class OnTileItemSelected : Event
{
    public Tile.ItemType ItemType { get; private set; }

    public OnTileItemSelected(Tile.ItemType itemType)
    {
        ItemType = itemType;
    }
}

public class OnLevelSaved : Event
{
    public string LevelName { get; private set; }

    public OnLevelSaved(string levelName)
    {
        LevelName = levelName;
    }
}

/// <summary>
/// Carries no data; EditorPuzzleBehaviour answers it by deselecting every block.
/// </summary>
public class OnClickCatcherClicked : Event
{

}

public class OnCanMoveTileSelected : Event
{
    public bool CanMove { get; private set; }

    public OnCanMoveTileSelected(bool canMove)
    {
        CanMove = canMove;
    }
}

public class OnIsMissingTileSelected : Event
{
    public bool IsMissing { get; private set; }

    public OnIsMissingTileSelected(bool isMissing)
    {
        IsMissing = isMissing;
    }
}

public class OnHeroSpawnSelected : Event
{
    public HeroSpawn HeroSpawn { get; private set; }

    public OnHeroSpawnSelected(HeroSpawn heroSpawn)
    {
        HeroSpawn = heroSpawn;
    }
}
