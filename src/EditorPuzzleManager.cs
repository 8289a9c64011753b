/*
 * Builds the editor grid from the current level infos. It clones them, destroys the old blocks,
 * creates one block per tile at isometric positions, places the camera, then raises OnPuzzleLoaded
 * with the block under the hero spawn. Init is the entry point and is called again whenever the
 * level infos change, as EditorSceneManager does.
 */
using RibotFramework;
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(EditorPuzzleBehaviour))]
public class EditorPuzzleManager : MonoBehaviour
{
    public GameObject tileTemplate;

	/// <summary>
	/// Raised at the end of each load; EditorSceneManager uses it to place the hero.
	/// </summary>
	public Action<EditorPuzzle, Block, HeroSpawn> OnPuzzleLoaded;

    private LevelInfos _levelInfosBase;

    private Camera MainCamera => RibotController.Instance.Registry.Resolve<Camera>();
    private EditorPuzzleBehaviour PuzzleBehaviour => GetComponent<EditorPuzzleBehaviour>();

    public EditorPuzzle Puzzle { get; protected set; }

    private LevelInfos LevelInfos
    {
        get { return _levelInfosBase; }
        // Stores the result of Clone, not the object passed. Null logs an error and keeps the
        // previous value, so LevelInfos is null only before any valid assignment.
        set
        {
            if (value != null)
            {
                _levelInfosBase = value.Clone();
            }
            else
            {
                Debug.LogError("Level informations are missing.");
            }
        }
    }

    private void Start()
    {
        RibotController.Instance.Registry.Register(this);
    }

    private void OnDestroy()
    {
        RibotController.Instance.Registry.Remove<EditorPuzzleManager>();
    }

    public void Init()
    {
        LevelInfos = LevelManager.Instance.CurrentLevelInfos;
        LoadNewPuzzle();
    }

    private void SetCamera()
    {
        Camera cam = MainCamera;
        cam.transform.position = new Vector3(LevelInfos.CamInfos.posX, LevelInfos.CamInfos.posY, cam.transform.position.z);
        cam.orthographicSize = LevelInfos.CamInfos.size;
    }

    /// <summary>
    /// Clears the selection first, then destroys every child of this object, which includes every
    /// block. Unity's Destroy takes effect at the end of the frame.
    /// </summary>
    public void DestroyCurrentPuzzle()
    {
        PuzzleBehaviour.DeselectEveryBlock();

        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }

    private void CreatePuzzle()
    {
        // Destroy previous puzzle
        DestroyCurrentPuzzle();

        // Create new puzzle
        EditorBlock[][] matrix = new EditorBlock[LevelInfos.TilesMatrix.Length][];

        // Item sprites are looked up once per enum value and shared by every block.
        Dictionary<Tile.ItemType, Sprite> itemsAndSprites = new Dictionary<Tile.ItemType, Sprite>();
        foreach (Tile.ItemType itemType in Enum.GetValues(typeof(Tile.ItemType)))
        {
            itemsAndSprites.Add(itemType, AssetsContainer.Instance.GetItem(itemType));
        }

        // get the empty block at the same time
        EditorBlock emptyBlock = null;
        for (int y = 0; y < matrix.Length; y++)
        {
            // Each row takes the length of its own row in the tile matrix.
            matrix[y] = new EditorBlock[LevelInfos.TilesMatrix[y].Length];
            for (int x = 0; x < matrix[y].Length; x++)
            {
                EditorBlock blk = CreateBlock(x, y, LevelInfos.TilesMatrix[y][x], itemsAndSprites);
                // The first tile in row order that is both missing and movable becomes the empty
                // block; later matches are ignored, and it stays null if none exists.
                if (emptyBlock == null && blk.Tile.isMissing && blk.Tile.canMove)
                {
                    emptyBlock = blk;
                }

                matrix[y][x] = blk;
            }
        }

        // Set the puzzle
        Puzzle = new EditorPuzzle(matrix, emptyBlock);
    }

    /// <summary>
    /// Isometric placement: x moves right and down, y moves left and down. Cell (2,1) sits at (0.5,
    /// -0.75).
    /// </summary>
    private static float GetXPosition(int x, int y)
    {
        return x * 0.5f - y * 0.5f;
    }

    private static float GetYPosition(int x, int y)
    {
        return -(x * 0.25f + y * 0.25f);
    }	

    private EditorBlock CreateBlock(int x, int y, Tile tile, Dictionary<Tile.ItemType, Sprite> itemsAndSprites)
    {
        Sprite accessSprite = AssetsContainer.Instance.GetAccess(tile.Access);

        GameObject obj = Instantiate(
            tileTemplate,
            new Vector2(GetXPosition(x, y), GetYPosition(x, y)),
            tileTemplate.transform.rotation,
            transform
        );

        // Cells with a larger x + y sit lower on screen and draw over those above them.
        obj.GetComponent<SpriteRenderer>().sortingOrder = x + y;

        EditorBlock blockScript = obj.GetComponent<EditorBlock>();
        blockScript.Init(new Vector2Int(x, y), tile, AssetsContainer.Instance.GetFloor(tile.Floor, tile.canMove), accessSprite, itemsAndSprites[tile.Item], (x + y) * 10);
        return blockScript;
    }

    private void LoadNewPuzzle()
    {
        if (LevelInfos == null)
        {
            Debug.LogError("Can't load the level because level infos are missing.");
            return;
        }

        CreatePuzzle();

        SetCamera();

        // HeroSpawn indexes the block matrix as [y][x], like the grid.
        OnPuzzleLoaded?.Invoke(Puzzle, Puzzle.Blocks[LevelInfos.HeroSpawn.y][LevelInfos.HeroSpawn.x], LevelInfos.HeroSpawn);
    }
}
