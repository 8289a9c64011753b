/*
 * Handles block selection in the editor and edits the selected tiles or the grid's size. A pressed
 * block goes through SelectBlock, which keeps the selection list and its outline marks in step and
 * shows or hides the tile options and the click catcher. Tile option events then apply to every
 * selected block. AddPuzzleEdge and RemovePuzzleEdge build a tile matrix one row and one column
 * larger or smaller and publish it with the hero spawn shift, leaving EditorSceneManager to
 * rebuild the level. The component registers itself so EditorHeroManager can resolve it.
 */
using RibotFramework;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(EditorPuzzleManager))]
public class EditorPuzzleBehaviour : MonoBehaviour, IEventHandler<OnTileFloorSelected>, IEventHandler<OnTileAccessSelected>, 
                                                    IEventHandler<OnTileItemSelected>, IEventHandler<OnClickCatcherClicked>, 
                                                    IEventHandler<OnCanMoveTileSelected>, IEventHandler<OnIsMissingTileSelected>, 
                                                    IEventHandler<OnBlockPressed>
{
    [SerializeField]
    private GameObject clickCatcher = null;
    [SerializeField]
    private GameObject selectedMarkTemplate = null;

    /// <summary>
    /// Parallel lists: the outline mark at index i belongs to the block at index i, and SelectBlock
    /// and DeselectEveryBlock change both together. Only EditorBlock instances are added, which
    /// makes the casts in the handlers hold.
    /// </summary>
    private readonly List<Block> selectedBlocks = new List<Block>();
    private readonly List<GameObject> selectedBlocksOutlines = new List<GameObject>();

    private EditorPuzzleManager puzzleManager;
    /// <summary>
    /// Reads the manager's current puzzle on each use, so it follows every rebuild.
    /// </summary>
    private EditorPuzzle Puzzle => puzzleManager.Puzzle;

    private void Start()
    {
        RibotController.Instance.Registry.Register(this);
        puzzleManager = GetComponent<EditorPuzzleManager>();

        this.Subscribe<OnTileFloorSelected>();
        this.Subscribe<OnTileAccessSelected>();
        this.Subscribe<OnTileItemSelected>();
        this.Subscribe<OnClickCatcherClicked>();
        this.Subscribe<OnCanMoveTileSelected>();
        this.Subscribe<OnIsMissingTileSelected>();
        this.Subscribe<OnBlockPressed>();
    }

    private void OnDestroy()
    {
        puzzleManager = null;
        RibotController.Instance.Registry.Remove<EditorPuzzleBehaviour>();

        this.Unsubscribe<OnTileFloorSelected>();
        this.Unsubscribe<OnTileAccessSelected>();
        this.Unsubscribe<OnTileItemSelected>();
        this.Unsubscribe<OnClickCatcherClicked>();
        this.Unsubscribe<OnCanMoveTileSelected>();
        this.Unsubscribe<OnIsMissingTileSelected>();
        this.Unsubscribe<OnBlockPressed>();
    }

    /// <summary>
    /// Hides the click catcher while Left Control is held and reactivates it on the frame the key
    /// is released, whether or not any block is selected.
    /// </summary>
    private void Update()
    {
        if (clickCatcher.activeSelf && Input.GetKey(KeyCode.LeftControl))
        {
            clickCatcher.SetActive(false);
            return;
        }
        else if (!clickCatcher.activeSelf && Input.GetKeyUp(KeyCode.LeftControl))
        {
            clickCatcher.SetActive(true);
        }
    }

    /// <summary>
    /// Grows the square grid by one row and one column on the sides named by a combined direction,
    /// then publishes the new matrix; the hero spawn offsets say how far existing cells moved.
    /// Width 3 becomes a 4 by 4 matrix: with N|W the old cell [0][0] lands at [1][1], so both
    /// offsets are 1.
    /// </summary>
    public void AddPuzzleEdge(CardinalPoints direction)
    {
        // Width is the row count and is also used as the row length, so the grid is assumed
        // square.
        Tile[][] newMatrix = new Tile[Puzzle.Width + 1][];
        for (int i = 0; i < Puzzle.Width + 1; i++)
        {
            newMatrix[i] = new Tile[Puzzle.Width + 1];
        }

        int heroSpawnXOffset = 0;
        int heroSpawnYOffset = 0;

        switch (direction)
        {
            // Adds a new row at index 0 and a new last column; old rows shift down by one, hence
            // the y offset of 1.
            case CardinalPoints.N | CardinalPoints.E:
                for (int i = 0; i < newMatrix[0].Length; i++)
                {
                    newMatrix[0][i] = new Tile(true, true, Tile.FloorType.None, CardinalPoints.None, Tile.ItemType.None, "");
                }
                for (int i = 0; i < Puzzle.Width; i++)
                {
                    for (int j = 0; j < Puzzle.Width; j++)
                    {
                        newMatrix[i + 1][j] = Puzzle.Blocks[i][j].Tile;
                    }

                    newMatrix[i + 1][newMatrix[i + 1].Length - 1] = new Tile(true, true, Tile.FloorType.None, CardinalPoints.None, Tile.ItemType.None, "");
                }
                heroSpawnYOffset = 1;
                break;
            case CardinalPoints.N | CardinalPoints.W:
                for (int i = 0; i <= Puzzle.Width; i++)
                {
                    newMatrix[0][i] = new Tile(true, true, Tile.FloorType.None, CardinalPoints.None, Tile.ItemType.None, "");
                }
                for (int i = 1; i <= Puzzle.Width; i++)
                {
                    newMatrix[i][0] = new Tile(true, true, Tile.FloorType.None, CardinalPoints.None, Tile.ItemType.None, "");
                    for (int j = 0; j < Puzzle.Width; j++)
                    {
                        newMatrix[i][j + 1] = Puzzle.Blocks[i - 1][j].Tile;
                    }
                }
                heroSpawnYOffset = 1;
                heroSpawnXOffset = 1;
                break;
            // Old cells keep their indices; the new column and row go at the end, so both offsets
            // stay 0.
            case CardinalPoints.S | CardinalPoints.E:
                for (int i = 0; i < Puzzle.Width; i++)
                {
                    for (int j = 0; j < Puzzle.Width; j++)
                    {
                        newMatrix[i][j] = Puzzle.Blocks[i][j].Tile;
                    }

                    newMatrix[i][Puzzle.Width] = new Tile(true, true, Tile.FloorType.None, CardinalPoints.None, Tile.ItemType.None, "");
                }
                for (int i = 0; i <= Puzzle.Width; i++)
                {
                    newMatrix[Puzzle.Width][i] = new Tile(true, true, Tile.FloorType.None, CardinalPoints.None, Tile.ItemType.None, "");
                }
                break;
            // Old rows keep their index while each gains a new cell at column 0, so only x shifts.
            case CardinalPoints.S | CardinalPoints.W:
                for (int i = 0; i < Puzzle.Width; i++)
                {
                    newMatrix[i][0] = new Tile(true, true, Tile.FloorType.None, CardinalPoints.None, Tile.ItemType.None, "");
                    for (int j = 0; j < Puzzle.Width; j++)
                    {
                        newMatrix[i][j + 1] = Puzzle.Blocks[i][j].Tile;
                    }
                }
                for (int i = 0; i < Puzzle.Width + 1; i++)
                {
                    newMatrix[Puzzle.Width][i] = new Tile(true, true, Tile.FloorType.None, CardinalPoints.None, Tile.ItemType.None, "");
                }
                heroSpawnXOffset = 1;
                break;
        }

        // The grid itself is rebuilt by the handler of this event, not here.
        this.Publish(new OnLevelStructureChanged(newMatrix, heroSpawnXOffset, heroSpawnYOffset));
    }

    /// <summary>
    /// Shrinks the grid by dropping one row and one column on the sides named by the direction;
    /// negative offsets pull the hero spawn back for cells that moved. Width 3 gives a 2 by 2
    /// matrix: with N|W the old cell [1][1] becomes [0][0], with offsets -1 and -1.
    /// </summary>
    public void RemovePuzzleEdge(CardinalPoints direction)
    {
        Tile[][] newMatrix = new Tile[Puzzle.Width - 1][];
        for (int i = 0; i < Puzzle.Width - 1; i++)
        {
            newMatrix[i] = new Tile[Puzzle.Width - 1];
        }

        int xOffset = 0;
        int yOffset = 0;

        switch (direction)
        {
            // Drops row 0 and the last column, so rows move up by one.
            case CardinalPoints.N | CardinalPoints.E:
                for (int i = 0; i < Puzzle.Width - 1; i++)
                {
                    for (int j = 0; j < Puzzle.Width - 1; j++)
                    {
                        newMatrix[i][j] = Puzzle.Blocks[i + 1][j].Tile;
                    }
                }
                yOffset = -1;
                break;
            case CardinalPoints.N | CardinalPoints.W:
                for (int i = 0; i < Puzzle.Width - 1; i++)
                {
                    for (int j = 0; j < Puzzle.Width - 1; j++)
                    {
                        newMatrix[i][j] = Puzzle.Blocks[i + 1][j + 1].Tile;
                    }
                }
                yOffset = -1;
                xOffset = -1;
                break;
            case CardinalPoints.S | CardinalPoints.E:
                for (int i = 0; i < Puzzle.Width - 1; i++)
                {
                    for (int j = 0; j < Puzzle.Width - 1; j++)
                    {
                        newMatrix[i][j] = Puzzle.Blocks[i][j].Tile;
                    }
                }
                break;
            // Drops the last row and column 0, so columns move left by one.
            case CardinalPoints.S | CardinalPoints.W:
                for (int i = 0; i < Puzzle.Width - 1; i++)
                {
                    for (int j = 0; j < Puzzle.Width - 1; j++)
                    {
                        newMatrix[i][j] = Puzzle.Blocks[i][j + 1].Tile;
                    }
                }
                xOffset = -1;
                break;
        }

        this.Publish(new OnLevelStructureChanged(newMatrix, xOffset, yOffset));
    }

	/// <summary>
	/// Returns null when index is past the end of the selection.
	/// </summary>
	public Block GetSelectedBlockAt(int index)
	{
        if (selectedBlocks == null || index >= selectedBlocks.Count)
        {
            return null;
        }

        return selectedBlocks[index];
	}

    /// <summary>
    /// Without either Control key, the selection is cleared first, and pressing the only selected
    /// block again leaves it deselected instead of selecting it anew. With Control held, the press
    /// toggles that block in or out of the selection. Either way OnBlockSelected is published.
    /// </summary>
    private void SelectBlock(EditorBlock selectedBlock)
    {
        bool reselectedBlock = false;

        if (!Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl))
        {
            if (selectedBlocks.Count == 1 && selectedBlocks[0] == selectedBlock)
            {
                reselectedBlock = true;
            }

            DeselectEveryBlock();
        }

        if (!reselectedBlock)
        {
            // if the selected block is already in the list, we deselect it, otherwise we select it
            if (selectedBlocks.Contains(selectedBlock))
            {
                selectedBlock.Focus(false);

                // The index is taken before removal so the outline mark at the same position can
                // be destroyed.
                int index = selectedBlocks.IndexOf(selectedBlock);

                selectedBlocks.Remove(selectedBlock);

                GameObject go = selectedBlocksOutlines[index];
                selectedBlocksOutlines.RemoveAt(index);
                Destroy(go);
            }
            else
            {
                selectedBlock.Focus(true);

                selectedBlocks.Add(selectedBlock);

                GameObject mark = Instantiate(selectedMarkTemplate, selectedBlock.transform);
                // Places the mark a quarter unit above the block's origin in its local space.
                mark.transform.localPosition = Vector3.up * 0.25f;
				mark.SetActive(true);

                selectedBlocksOutlines.Add(mark);
            }

            // Tile options stay shown while at least one block remains selected.
            if (selectedBlocks.Count > 0)
            {
                ShowTileOptions(true);
            }
            else
            {
                ShowTileOptions(false);
            }
        }

        this.Publish(new OnBlockSelected(selectedBlock));
    }

    /// <summary>
    /// Keeps the click catcher's visibility tied to whether the tile options are shown.
    /// </summary>
    private void ShowTileOptions(bool show)
    {
        clickCatcher.SetActive(show);
        this.Publish(new OnEditorBlockOptionsTriggered(show));
    }

    /// <summary>
    /// Unfocuses each block, destroys each mark, empties both lists and hides the tile options; on
    /// an empty selection it only hides the options.
    /// </summary>
    public void DeselectEveryBlock()
    {
        ShowTileOptions(false);

        // unselect every selected block
        foreach (Block blk in selectedBlocks)
        {
            ((EditorBlock)blk).Focus(false);
        }

        selectedBlocks.Clear();

        foreach (GameObject go in selectedBlocksOutlines)
        {
            Destroy(go);
        }

        selectedBlocksOutlines.Clear();
    }

    /// <summary>
    /// Each tile-option handler below logs an error and does nothing when no block is selected;
    /// otherwise it applies the value to every selected block.
    /// </summary>
    void IEventHandler<OnTileFloorSelected>.Handle(OnTileFloorSelected @event)
    {
        if (selectedBlocks.Count == 0)
        {
            Debug.LogError("No block currently selected");
            return;
        }

        foreach (Block blk in selectedBlocks)
        {
            ((EditorBlock)blk).SetTileFloor(@event.FloorType);
        }
    }

    void IEventHandler<OnTileAccessSelected>.Handle(OnTileAccessSelected @event)
    {
        if (selectedBlocks.Count == 0)
        {
            Debug.LogError("No block currently selected");
            return;
        }

        foreach (Block blk in selectedBlocks)
        {
            ((EditorBlock)blk).SetTileAccess(@event.AccessType);
        }
    }

    void IEventHandler<OnTileItemSelected>.Handle(OnTileItemSelected @event)
    {
        if (selectedBlocks.Count == 0)
        {
            Debug.LogError("No block currently selected");
            return;
        }

        foreach (Block blk in selectedBlocks)
        {
            // Calls SetTileItem on Block itself, so this handler needs no cast to EditorBlock.
            blk.SetTileItem(@event.ItemType);
        }
    }

    void IEventHandler<OnClickCatcherClicked>.Handle(OnClickCatcherClicked @event)
    {
        DeselectEveryBlock();
    }

    void IEventHandler<OnCanMoveTileSelected>.Handle(OnCanMoveTileSelected @event)
    {
        if (selectedBlocks.Count == 0)
        {
            Debug.LogError("No block currently selected");
            return;
        }

        foreach (Block blk in selectedBlocks)
        {
            ((EditorBlock)blk).SetTileCanMove(@event.CanMove);
        }
    }

    void IEventHandler<OnIsMissingTileSelected>.Handle(OnIsMissingTileSelected @event)
    {
        if (selectedBlocks.Count == 0)
        {
            Debug.LogError("No block currently selected");
            return;
        }

        foreach (Block blk in selectedBlocks)
        {
            ((EditorBlock)blk).SetTileIsMissing(@event.IsMissing);
        }
    }

    /// <summary>
    /// Block presses are the only way blocks enter the selection.
    /// </summary>
    void IEventHandler<OnBlockPressed>.Handle(OnBlockPressed @event)
    {
        SelectBlock(@event.Block);
    }
}
