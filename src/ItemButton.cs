public class ItemButton : TileOptionButton<Tile.ItemType, OnTileItemSelected>
{
    /// <summary>
    /// Wraps the chosen item type in its selection event.
    /// </summary>
    protected override OnTileItemSelected Selected(Tile.ItemType itemType)
    {
        return new OnTileItemSelected(itemType);
    }
}
