public class FloorButton : TileOptionButton<Tile.FloorType, OnTileFloorSelected>
{
    /// <summary>
    /// Wraps the chosen floor type in its selection event.
    /// </summary>
    protected override OnTileFloorSelected Selected(Tile.FloorType floorType)
    {
        return new OnTileFloorSelected(floorType);
    }
}
