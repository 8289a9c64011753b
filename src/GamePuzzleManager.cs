/*
 * Builds the sliding-tile grid for the current level and carries out its moves. Init copies the
 * level data, creates one block per tile in an isometric layout, records the empty cell and the
 * teleport links, places the camera, then raises OnPuzzleLoaded with the hero's spawn block.
 * GetNeighbours finds the blocks in line with the empty cell and links each one's TargetBlock
 * toward it. When a slide ends, the grid array is shifted, a SlideCommand is recorded, and lantern
 * and ghost items along the chain interact. UndoSlide reverses a recorded shift, and teleport
 * events play a short projectile effect.
 */
using RibotFramework;
using System.Collections.Generic;
using UnityEngine;

public class GamePuzzleManager : MonoBehaviour, IEventHandler<OnBlockSlideStarted>, IEventHandler<OnBlockSlideEnded>, IEventHandler<OnCancelPressed>, IEventHandler<OnHeroTeleport>
{
	[SerializeField]
	private GameObject blockPrefab;

	/// <summary>
	/// Raised at the end of each successful load with the grid, the block at the hero spawn cell
	/// and the spawn data; it fires before the movable blocks are computed.
	/// </summary>
	public System.Action<GamePuzzle, GameBlock, HeroSpawn> OnPuzzleLoaded;

	private Queue<GameBlock> inputs;
	private GamePuzzle puzzle;
	private LevelInfos _levelInfosBase;
	/// <summary>
	/// Setting stores the Clone() result rather than the given instance; a null value only logs an
	/// error and leaves the previous infos in place.
	/// </summary>
	private LevelInfos LevelInfos
	{
		get { return _levelInfosBase; }
		set
		{
			if(value != null)
			{
				_levelInfosBase = value.Clone();
				return;
			}
			Debug.LogError("Level informations are missing.");
		}
	}
	/// <summary>
	/// Both are resolved from the registry on every access rather than cached, so they follow
	/// whatever instance is registered at that moment.
	/// </summary>
	private Camera MainCamera { get { return RibotController.Instance.Registry.Resolve<Camera>(); } }
	private GameHeroManager Hero { get { return RibotController.Instance.Registry.Resolve<GameHeroManager>(); } }
	/// <summary>
	/// Blocks that can currently slide toward the empty cell; their TargetBlock links are cleared
	/// before the list is rebuilt.
	/// </summary>
	private List<GameBlock> movableBlocks = new List<GameBlock>();
	/// <summary>
	/// World position of the empty cell, used to snap it back when a slide ends where it began.
	/// </summary>
	private Vector3 emptyBlockPosition = Vector3.zero;

	private void Awake()
	{
		inputs = new Queue<GameBlock>();
		this.Subscribe<OnBlockSlideStarted>();
		this.Subscribe<OnBlockSlideEnded>();
		this.Subscribe<OnCancelPressed>();
		this.Subscribe<OnHeroTeleport>();
	}

	private void OnDestroy()
	{
		this.Unsubscribe<OnBlockSlideStarted>();
		this.Unsubscribe<OnBlockSlideEnded>();
		this.Unsubscribe<OnCancelPressed>();
		this.Unsubscribe<OnHeroTeleport>();
		inputs = null;
	}

	public void Init()
	{
		// LevelManager's current infos are read again on every Init, so calling Init after the
		// level manager switches levels builds the new level.
		LevelInfos = LevelManager.Instance.CurrentLevelInfos;
		LoadNewPuzzle();
	}

	private void LoadNewPuzzle()
	{
		// Only reached if no infos were ever set, because a null assignment keeps the old value.
		if(LevelInfos == null)
		{
			Debug.LogError("Can't load the level because level infos are missing.");
			return;
		}
		CreatePuzzle();
		SetCamera();
		// Spawn coordinates index the jagged grid row first, as [y][x].
		OnPuzzleLoaded?.Invoke(puzzle, puzzle.Blocks[LevelInfos.HeroSpawn.y][LevelInfos.HeroSpawn.x], LevelInfos.HeroSpawn);
		ResetMovableBlocks();
	}

	private void ResetMovableBlocks()
	{
		foreach(var block in movableBlocks)
		{
			block.TargetBlock = null;
		}
		// Passing setTarget as true links each found block to the block it would slide into,
		// starting from the empty cell.
		movableBlocks = GetNeighbours(puzzle.EmptyBlock, true, false);
	}

	private void SetCamera()
	{
		var camera = MainCamera;
		camera.transform.position = new Vector3(LevelInfos.CamInfos.posX, LevelInfos.CamInfos.posY, camera.transform.position.z);
		camera.orthographicSize = LevelInfos.CamInfos.size;
	}

	private void CreatePuzzle()
	{
		// The old blocks are children of this transform; Unity's Destroy takes effect at the end
		// of the frame, so they still exist while the new ones are created.
		DestroyCurrentPuzzle();
		var blockList = new GameBlock[LevelInfos.TilesMatrix.Length][];
		Dictionary<Tile.ItemType, Sprite> itemsAndSprites = new Dictionary<Tile.ItemType, Sprite>();

		// A sprite for every item type is looked up once here and shared by all CreateBlock calls.
		foreach(Tile.ItemType item in System.Enum.GetValues(typeof(Tile.ItemType)))
		{
			itemsAndSprites.Add(item, AssetsContainer.Instance.GetItem(item));
		}

		GameBlock emptyBlock = null, teleportBlock = null;

		for(int i = 0; i < blockList.Length; i++)
		{
			// Each row is sized by its own row in TilesMatrix.
			blockList[i] = new GameBlock[LevelInfos.TilesMatrix[i].Length];
			for(int j = 0; j < blockList[i].Length; j++)
			{
				Tile tile = LevelInfos.TilesMatrix[i][j];
				// Row index i is the y coordinate and column index j is the x coordinate.
				GameBlock temp = CreateBlock(j, i, tile, itemsAndSprites);
				HandleBlockCategory(temp, ref emptyBlock, ref teleportBlock);
				blockList[i][j] = temp;
			}
		}
		// If no tile qualifies as empty, emptyBlockPosition keeps its earlier value and null is
		// passed as the empty block.
		if(emptyBlock != null)
		{
			emptyBlockPosition = emptyBlock.transform.position;
		}
		puzzle = new GamePuzzle(blockList, emptyBlock);
	}

	private void HandleBlockCategory(GameBlock block, ref GameBlock emptyBlock, ref GameBlock teleportBlock)
	{
		// Only the first tile that is both missing and movable becomes the empty cell; the early
		// return skips the item check, so that tile never joins a teleport pair.
		if(emptyBlock == null && block.Tile.isMissing && block.Tile.canMove)
		{
			emptyBlock = block;
			return;
		}
		switch(block.Tile.Item)
		{
			case Tile.ItemType.TeleportHorizontal:
			case Tile.ItemType.TeleportVertical:
				// The first teleport found is kept, and each later one is linked both ways to it,
				// so with three teleports the first one ends up linked to the third.
				if(teleportBlock == null)
				{
					teleportBlock = block;
				}
				else
				{
					block.SetLinkedBlock(teleportBlock);
					teleportBlock.SetLinkedBlock(block);
				}
				break;
		}
	}

	public void DestroyCurrentPuzzle()
	{
		foreach(Transform block in transform)
		{
			Destroy(block.gameObject);
		}
	}

	public bool CanMoveBlock()
	{
		return !Hero.IsMoving;
	}

	/// <summary>
	/// Isometric layout: a step in x moves half a unit right and a quarter unit down, and a step in
	/// y moves half a unit left and a quarter unit down, so (2,1) lands at (0.5, -0.75).
	/// </summary>
	private static float GetXPosition(int x, int y) { return x * 0.5f - y * 0.5f; }
	private static float GetYPosition(int x, int y) { return -(x * 0.25f + y * 0.25f); }
	private GameBlock CreateBlock(int x, int y, Tile tile, Dictionary<Tile.ItemType, Sprite> itemsAndSprites)
	{
		Sprite accessSprite = AssetsContainer.Instance.GetAccess(tile.Access);
		var go = Instantiate(blockPrefab, new Vector2(GetXPosition(x, y), GetYPosition(x, y)), blockPrefab.transform.rotation, transform);
		// Cells with a larger x + y sit lower on screen, so they are drawn over the cells behind
		// them.
		go.GetComponent<SpriteRenderer>().sortingOrder = x + y;
		var block = go.GetComponent<GameBlock>();
		block.Init(this, new Vector2Int(x, y), tile, AssetsContainer.Instance.GetFloor(tile.Floor, tile.canMove), accessSprite, itemsAndSprites[tile.Item], (x + y) * 10);
		return block;
	}

	/// <summary>
	/// Returns null for any coordinate outside Width by Height instead of indexing out of range.
	/// </summary>
	private GameBlock GetBlockToMove(int x, int y)
	{
		if(x < 0 || x >= puzzle.Width || y < 0 || y >= puzzle.Height)
		{
			return null;
		}
		return puzzle.Blocks[y][x];
	}

	/// <summary>
	/// x corresponds to the number of tiles from the origin, not to the index.
	/// </summary>
	private List<GameBlock> GetNeighbours(Block block, bool setTarget, bool closestOnly)
	{
		// Walks the four directions from block in turn (decreasing x, increasing x, decreasing y,
		// increasing y) and stops each walk at the first tile that cannot move; with closestOnly
		// set, a walk also stops after its first movable block, so only directly adjacent movable
		// blocks are returned.
		var list = new List<GameBlock>();
		if(block != null)
		{
			// mayBeTargets holds the empty cell followed by the movable blocks already passed, so
			// each block targets the one just nearer the start; for example, walking left from the
			// empty cell at x=3, x=2 targets the empty cell and x=1 targets x=2.
			List<GameBlock> mayBeTargets = new List<GameBlock>() { puzzle.EmptyBlock };
			//Beware : x is the number of tiles from origin, not the index.
			for(int x = 1; x <= block.Coord.x; x++)
			{
				GameBlock b = (GameBlock)puzzle.GetBlockAt(block.Coord.x - x, block.Coord.y);
				if(setTarget)
				{
					b.TargetBlock = mayBeTargets[mayBeTargets.Count - 1];
				}
				if(b.Tile.canMove)
				{
					list.Add(b);
					mayBeTargets.Add(b);
					if(closestOnly)
					{
						break;
					}
				}
				else
				{
					break;
				}
			}

			mayBeTargets = new List<GameBlock>() { puzzle.EmptyBlock };
			//Beware : x is the number of tiles from origin, not the index.
			for(int x = 1; x < puzzle.Width - block.Coord.x; x++)
			{
				GameBlock b = (GameBlock)puzzle.GetBlockAt(block.Coord.x + x, block.Coord.y);
				if(setTarget)
				{
					b.TargetBlock = mayBeTargets[mayBeTargets.Count - 1];
				}
				if(b.Tile.canMove)
				{
					list.Add(b);
					mayBeTargets.Add(b);
					if(closestOnly)
					{
						break;
					}
				}
				else
				{
					break;
				}
			}

			mayBeTargets = new List<GameBlock>() { puzzle.EmptyBlock };
			//Beware : x is the number of tiles from origin, not the index.
			for(int x = 1; x <= block.Coord.y; x++)
			{
				GameBlock b = (GameBlock)puzzle.GetBlockAt(block.Coord.x, block.Coord.y - x);
				if(setTarget)
				{
					b.TargetBlock = mayBeTargets[mayBeTargets.Count - 1];
				}
				if(b.Tile.canMove)
				{
					list.Add(b);
					mayBeTargets.Add(b);
					if(closestOnly)
					{
						break;
					}
				}
				else
				{
					break;
				}
			}
			mayBeTargets = new List<GameBlock>() { puzzle.EmptyBlock };
			//Beware : x is the number of tiles from origin, not the index.
			for(int x = 1; x < puzzle.Height - block.Coord.y; x++)
			{
				GameBlock b = (GameBlock)puzzle.GetBlockAt(block.Coord.x, block.Coord.y + x);
				if(setTarget)
				{
					b.TargetBlock = mayBeTargets[mayBeTargets.Count - 1];
				}
				if(b.Tile.canMove)
				{
					list.Add(b);
					mayBeTargets.Add(b);
					if(closestOnly)
					{
						break;
					}
				}
				else
				{
					break;
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Check for items that can interract with each others.
	/// </summary>
	private void HandleBlocksInteraction(GameBlock block)
	{
		// With closestOnly set, this yields at most one block per direction: the adjacent one, if
		// it can move.
		var neighbours = GetNeighbours(block, false, true);
		switch(block.Tile.Item)
		{
			case Tile.ItemType.Lantern:
				// A lantern clears every adjacent ghost and publishes one kill for each ghost it
				// clears.
				foreach(var neighbour in neighbours)
				{
					if(neighbour.Tile.Item == Tile.ItemType.Ghost)
					{
						neighbour.SetTileItem(Tile.ItemType.None);
						this.Publish(new OnEnemyKilled(Tile.ItemType.Ghost));
					}
				}
				break;
			case Tile.ItemType.Ghost:
				foreach(var neighbour in neighbours)
				{
					if(neighbour.Tile.Item == Tile.ItemType.Lantern)
					{
						// The ghost is removed once, however many lanterns it touches.
						block.SetTileItem(Tile.ItemType.None);
						this.Publish(new OnEnemyKilled(Tile.ItemType.Ghost));
						break;
					}
				}
				break;
		}
	}

	/// <summary>
	/// Expects a list in the order SwapPuzzleCoordinates builds it, shifted blocks first and the
	/// empty cell last; each block returns to its previous cell and takes the position and sorting
	/// order of whatever occupied that cell.
	/// </summary>
	public void UndoSlide(List<(GameBlock, Vector2Int)> movedBlocks)
	{
		var previousMovesCoords = new Dictionary<Vector2Int, GameBlock.Infos>();

		foreach((var block, var previousCoord) in movedBlocks)
		{
			Vector3 pos;
			int sortingOrder;
			// A cell vacated earlier in this loop already holds another block, so the original
			// position is cached under the moving block's current coord. Example: after block B
			// slid from (1,0) into the empty cell at (0,0), the list is (B,(1,0)),(E,(0,0)); B
			// takes E's current spot and caches its own spot under (0,0), which E then reads.
			if(previousMovesCoords.TryGetValue(previousCoord, out var oldInfos))
			{
				pos = oldInfos.pos;
				sortingOrder = oldInfos.sortingOrder;
			}
			else
			{
				var oldBlock = puzzle.Blocks[previousCoord.y][previousCoord.x];
				pos = oldBlock.transform.position;
				sortingOrder = oldBlock.SortingOrder;
				previousMovesCoords.Add(block.Coord, new GameBlock.Infos(block.transform.position, block.SortingOrder));
			}
			
			block.ResetCoord(previousCoord, pos, sortingOrder);
			puzzle.Blocks[previousCoord.y][previousCoord.x] = block;
		}

		// The remembered empty position and the movable set are rebuilt from the restored grid
		// before listeners are told of the cancel.
		emptyBlockPosition = puzzle.EmptyBlock.transform.position;
		ResetMovableBlocks();
		this.Publish(new OnSlideCancelled());
	}

	void IEventHandler<OnBlockSlideStarted>.Handle(OnBlockSlideStarted @event)
	{
		// The empty cell is hidden while a block is in motion and shown again when the slide ends.
		puzzle.EmptyBlock.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shifts every block between the empty cell and the slid block one cell toward the empty cell,
	/// records for each one the cell it left, then puts the empty block in the slid block's old
	/// cell; for N|W with the empty cell at x=0 and the slid block at x=2, x=1 moves to 0, x=2
	/// moves to 1, and the empty block goes to 2.
	/// </summary>
	private List<(GameBlock, Vector2Int)> SwapPuzzleCoordinates(Vector2Int emptyBlockCoord, Vector2Int blockPreviousCoord, CardinalPoints targetDirection)
	{
		var movedBlocks = new List<(GameBlock, Vector2Int)>();
		
		switch(targetDirection)
		{
			// N|W walks a row toward lower x, N|E walks a column toward lower y, S|W walks a
			// column toward higher y, and S|E walks a row toward higher x; any other direction
			// shifts nothing but the empty block.
			case CardinalPoints.N | CardinalPoints.W:
				for(int i = emptyBlockCoord.x; i < blockPreviousCoord.x; i++)
				{
					var tempBlock = puzzle.Blocks[blockPreviousCoord.y][i + 1];
					movedBlocks.Add((tempBlock, new Vector2Int(i + 1, blockPreviousCoord.y)));
					puzzle.Blocks[blockPreviousCoord.y][i] = tempBlock;
				}
				break;
			case CardinalPoints.N | CardinalPoints.E:
				for(int i = emptyBlockCoord.y; i < blockPreviousCoord.y; i++)
				{
					var tempBlock = puzzle.Blocks[i + 1][blockPreviousCoord.x];
					movedBlocks.Add((tempBlock, new Vector2Int(blockPreviousCoord.x, i + 1)));
					puzzle.Blocks[i][blockPreviousCoord.x] = tempBlock;
				}
				break;
			case CardinalPoints.S | CardinalPoints.W:
				for(int i = emptyBlockCoord.y; i > blockPreviousCoord.y; i--)
				{
					var tempBlock = puzzle.Blocks[i - 1][blockPreviousCoord.x];
					movedBlocks.Add((tempBlock, new Vector2Int(blockPreviousCoord.x, i - 1)));
					puzzle.Blocks[i][blockPreviousCoord.x] = tempBlock;
				}
				break;
			case CardinalPoints.S | CardinalPoints.E:
				for(int i = emptyBlockCoord.x; i > blockPreviousCoord.x; i--)
				{
					var tempBlock = puzzle.Blocks[blockPreviousCoord.y][i - 1];
					movedBlocks.Add((tempBlock, new Vector2Int(i - 1, blockPreviousCoord.y)));
					puzzle.Blocks[blockPreviousCoord.y][i] = tempBlock;
				}
				break;
		}
		// The empty block's Coord still holds its pre-slide cell here, which is the cell an undo
		// returns it to.
		movedBlocks.Add((puzzle.EmptyBlock, puzzle.EmptyBlock.Coord));
		puzzle.Blocks[blockPreviousCoord.y][blockPreviousCoord.x] = puzzle.EmptyBlock;
		return movedBlocks;
	}

	void IEventHandler<OnBlockSlideEnded>.Handle(OnBlockSlideEnded @event)
	{
		// Equal coordinates mean the block came back to its start, so only the empty cell's
		// position is restored.
		if(@event.NewCoord != @event.PreviousCoord)
		{
			var movedBlocks = SwapPuzzleCoordinates(puzzle.EmptyBlock.Coord, @event.PreviousCoord, @event.TargetDirection);

			// The shift list goes to the command manager inside a SlideCommand, together with this
			// manager.
			CommandManager.Instance.EnterCommand(new SlideCommand(this, movedBlocks));

			puzzle.EmptyBlock.Coord = @event.PreviousCoord;
			// The empty cell takes the slid block's starting position and sorting order from the
			// event.
			puzzle.EmptyBlock.transform.position = @event.OriginalPosition;
			emptyBlockPosition = @event.OriginalPosition;
			puzzle.EmptyBlock.SortingOrder = @event.OriginalSortingOrder;
			puzzle.EmptyBlock.previousSortingOrder = @event.OriginalSortingOrder;
			var b = @event.Block;
			// Follows TargetBlock links from the slid block toward the old empty cell and checks
			// item interactions at each block, stopping at a missing tile or a null link; this
			// must run before ResetMovableBlocks, which clears those links.
			while(b != null && !b.Tile.isMissing)
			{
				HandleBlocksInteraction(b);
				b = b.TargetBlock;
			}
			ResetMovableBlocks();
			this.Publish(new OnBlockSlideAfterMath());
		}
		else
		{
			puzzle.EmptyBlock.transform.position = emptyBlockPosition;
		}
		puzzle.EmptyBlock.gameObject.SetActive(true);
	}

	void IEventHandler<OnCancelPressed>.Handle(OnCancelPressed @event)
	{
		// Cancel only asks the command manager to undo.
		CommandManager.Instance.TryUndo();
	}

	void IEventHandler<OnHeroTeleport>.Handle(OnHeroTeleport @event)
	{
		// The projectile is spawned at the start block and flies to the linked block's teleport
		// position, so StartBlock needs a LinkedBlock.
		var teleportObject = Instantiate(AssetsContainer.Instance.GetTeleportBullet(), @event.StartBlock.transform.position, Quaternion.identity);
		StartCoroutine(TeleportHeroEffect(teleportObject, @event.StartBlock.GetTeleportPosition(), @event.StartBlock.LinkedBlock.GetTeleportPosition()));
	}

	private System.Collections.IEnumerator TeleportHeroEffect(GameObject teleportObject, Vector2 startPos, Vector2 endPos)
	{
		// The flight lasts about 0.1 s of frame time; the last frame may stop just short of endPos
		// before the object is destroyed.
		const float halfTime = .1f;
		for(float time = 0; time <= halfTime; time += Time.deltaTime)
		{
			teleportObject.transform.position = Vector2.Lerp(startPos, endPos, time / halfTime);
			yield return null;
		}
		Destroy(teleportObject);
	}
}
