public class AccessButton : TileOptionButton<CardinalPoints, OnTileAccessSelected>
{
    /// <summary>
    /// Wraps the chosen access directions in their selection event.
    /// </summary>
    protected override OnTileAccessSelected Selected(CardinalPoints accessType)
    {
        return new OnTileAccessSelected(accessType);
    }
}
