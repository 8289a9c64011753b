/*
 * Carries the blocks moved by a slide, each with a Vector2Int, so Undo can hand them to
 * GamePuzzleManager.UndoSlide; Execute does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlideCommand : ICommand, IUndoableCommand
{
    private List<(GameBlock, Vector2Int)> movedBlocks;
    private GamePuzzleManager puzzleManager;

    public SlideCommand(GamePuzzleManager puzzleManager, List<(GameBlock, Vector2Int)> movedBlocks)
    {
        this.puzzleManager = puzzleManager;
        this.movedBlocks = movedBlocks;
    }

    public void Execute() { }

    public void Undo()
    {
        puzzleManager.UndoSlide(movedBlocks);
    }
}
