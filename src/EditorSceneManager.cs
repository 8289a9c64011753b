/*
 * Ties the puzzle and hero managers together: it starts the first load, reloads the level on
 * restart, and rebuilds it when the grid's structure changes.
 */
using RibotFramework;
using System;
using UnityEngine;

public class EditorSceneManager : MonoBehaviour, IEventHandler<OnLevelStructureChanged>
{
    [SerializeField]
    private EditorPuzzleManager puzzleManager = null;
    [SerializeField]
    private EditorHeroManager heroManager = null;

    private void Awake()
    {
        RibotController.Instance.Registry.Register(this);
    }

    private void Start()
    {
        // Subscribed before Init so the first load's hero placement is not missed.
        puzzleManager.OnPuzzleLoaded += OnPuzzleLoaded;
        this.Subscribe<OnLevelStructureChanged>();

        puzzleManager.Init();
    }

    private void OnDestroy()
    {
        puzzleManager.OnPuzzleLoaded -= OnPuzzleLoaded;
        RibotController.Instance.Registry.Remove<EditorSceneManager>();
        this.Unsubscribe<OnLevelStructureChanged>();
    }

    private void OnPuzzleLoaded(EditorPuzzle puzzle, Block spawnBlock, HeroSpawn heroSpawn)
    {
        heroManager.SetHeroSpawn(spawnBlock, heroSpawn);
    }

    public void RestartLevel()
    {
        heroManager.SetHeroSpawn(null, null);
        puzzleManager.DestroyCurrentPuzzle();
        puzzleManager.Init();

        this.Publish(new OnRestartLevel());
    }

    void IEventHandler<OnLevelStructureChanged>.Handle(OnLevelStructureChanged @event)
    {
        // Computed before SetHeroSpawn(null, null) clears HeroSpawn. Results below 0 are clamped,
        // so spawn (0,2) with offsets -1,-1 becomes (0,1).
        HeroSpawn newHeroSpawn = new HeroSpawn(
           Math.Max(heroManager.HeroSpawn.x + @event.HeroSpawnXOffset, 0),
           Math.Max(heroManager.HeroSpawn.y + @event.HeroSpawnYOffset, 0),
           heroManager.HeroSpawn.facingDirection
        );

        // The hero sprite is detached before the blocks are destroyed so it is not destroyed with
        // its parent block.
        heroManager.SetHeroSpawn(null, null);
        puzzleManager.DestroyCurrentPuzzle();
        LevelManager.Instance.EditLevelInfos(@event.TileMatrix, newHeroSpawn);
        puzzleManager.Init();
    }
}
