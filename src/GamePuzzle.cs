using RibotFramework;
using UnityEngine;

public class GamePuzzle
{
    public GameBlock[][] Blocks { get; private set; }

    public GameBlock EmptyBlock { get; private set; }

    /// <summary>
    /// Width is the column count of the first row and Height the row count.
    /// </summary>
    public int Width => Blocks[0].Length;

    public int Height => Blocks.Length;

    public GamePuzzle(GameBlock[][] blocksMatrix, GameBlock emptyBlock)
    {
        Blocks = blocksMatrix;
        EmptyBlock = emptyBlock;
    }

    /// <summary>
    /// Indexed [y][x]; returns null when the grid is absent or the coordinate is outside its row.
    /// </summary>
    public Block GetBlockAt(int x, int y)
    {
        if (Blocks == null)
            return null;
        if (y < 0 || Blocks.Length <= y || x < 0 || Blocks[y].Length <= x)
            return null;
        return Blocks[y][x];
    }
}
