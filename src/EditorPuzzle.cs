using UnityEngine;

/// <summary>
/// Grid of editor blocks, indexed [y][x], plus the first movable missing block.
/// </summary>
public class EditorPuzzle
{
    public EditorBlock[][] Blocks { get; private set; }
    public EditorBlock EmptyBlock { get; private set; }

    public int Width => Blocks.Length;
    /// <summary>
    /// Height equals Width: the resizing in EditorPuzzleBehaviour treats the grid as square.
    /// </summary>
    public int Height => Blocks.Length;

    public EditorPuzzle(EditorBlock[][] blocksMatrix, EditorBlock emptyBlock)
    {
        Blocks = blocksMatrix;
        EmptyBlock = emptyBlock;
    }

    public Block GetBlockAt(int x, int y)
    {
        if (Blocks == null) return null;
        // Out-of-range or negative coordinates give null instead of throwing.
        if (y < 0 || Blocks.Length <= y || x < 0 || Blocks[y].Length <= x) return null;

        return Blocks[y][x];
    }
}
