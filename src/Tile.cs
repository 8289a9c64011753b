/// <summary>
/// Holds one puzzle cell: whether it is missing, whether it can move, its floor, access directions
/// and item, plus a name tag that defaults to empty. CanSwitch is true only when the cell is both
/// missing and movable. Floor, item and access change only through their setters, while isMissing
/// and canMove are public fields any code can write. Both enums start with None as their zero
/// value, so a defaulted or failed parse reads as None.
/// </summary>
public class Tile
{
    public bool isMissing;
    public string NameTag { get; private set; } = string.Empty;
    public bool CanSwitch => isMissing && canMove;
    public bool canMove = true;
    public FloorType Floor { get; private set; }
    public ItemType Item { get; private set; }
    public CardinalPoints Access { get; private set; }

    public Tile(bool isMissing, bool canMove, FloorType floorType, CardinalPoints accessType, ItemType itemType, string name = "")
    {
        this.isMissing = isMissing;
        this.canMove = canMove;
        Floor = floorType;
        Access = accessType;
        Item = itemType;
        NameTag = name;
    }

    public void SetFloorType(FloorType floorType)
    {
        Floor = floorType;
    }

    public void SetAccessType(CardinalPoints accessType)
    {
        Access = accessType;
    }

    public void SetItemType(ItemType itemType)
    {
        Item = itemType;
    }

    public enum FloorType
    {
        None,
        Stone1,
        Stone2,
        StoneSpikes,
        StoneHole,
        StoneCage,
        Wood,
        Grass,
        Rock,
        Water1,
        Water2,
        Water3,
        Water4,
        EndLeft,
        EndRight,
    }

    public enum ItemType
    {
        None,
        Key,
        DoorHorizontal,
        DoorVertical,
        Sword,
        Lantern,
        Spider,
        Ghost,
        TeleportHorizontal,
        TeleportVertical,
        End
    }
}
