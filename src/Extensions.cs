/// <summary>
/// Helpers for grid data: one turns a comma-separated list of direction names into a single
/// combined CardinalPoints flag value, one copies the Tile of each Block in a matrix into a
/// matching Tile matrix, and one tells whether a direction is exactly one of N, S, E or W.
/// </summary>
public static class Extensions
{
    public static CardinalPoints ToAccessType(this string accessType)
    {
        var returnValue = CardinalPoints.None;
        // Pieces that fail to parse are skipped without error, so "N,X,E" gives N|E and a string
        // with no valid piece gives None.
        foreach (var at in accessType.Split(','))
        {
            if (System.Enum.TryParse(at, out CardinalPoints parsedValue))
            {
                returnValue |= parsedValue;
            }
        }
        return returnValue;
    }

    public static Tile[][] ToTileMatrix(this Block[][] blocksMatrix)
    {
        Tile[][] tileMatrix = new Tile[blocksMatrix.Length][];
        for (int y = 0; y < blocksMatrix.Length; y++)
        {
            // Each row is sized from its own source row, so jagged input keeps its shape.
            tileMatrix[y] = new Tile[blocksMatrix[y].Length];
            for (int x = 0; x < tileMatrix[y].Length; x++)
            {
                tileMatrix[y][x] = blocksMatrix[y][x].Tile;
            }
        }
        return tileMatrix;
    }

    public static bool IsDirectionValid(this CardinalPoints direction)
    {
        switch (direction)
        {
            case CardinalPoints.N:
                return true;
            case CardinalPoints.S:
                return true;
            case CardinalPoints.E:
                return true;
            case CardinalPoints.W:
                return true;
            case CardinalPoints.None:
                return false;
            // Combined values such as N|E are not listed as cases and reach default, so they are
            // invalid too.
            case CardinalPoints.All:
                return false;
            default:
                return false;
        }
    }
}
