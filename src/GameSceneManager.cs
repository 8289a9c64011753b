/*
 * Runs the game scene's lifecycle and the shared static GameState. On Start it hooks the puzzle
 * and hero callbacks and then builds the level. A loaded puzzle spawns the hero, a spawned hero
 * switches the state to Play, and a failed spawn rebuilds the puzzle. Hero death, reaching the
 * end, pausing and RestartLevel each set the state and publish OnGameStateChanged.
 */
using RibotFramework;
using UnityEngine;

public class GameSceneManager : MonoBehaviour, IEventHandler<OnHeroDied>, IEventHandler<OnEndReached>, IEventHandler<OnPauseGame>
{
	[SerializeField]
	private GamePuzzleManager puzzleManager;
	[SerializeField]
	private UIManagerGame gameUIManager;
	[SerializeField]
	private GameHeroManager heroManager;

	/// <summary>
	/// Static, so it can be read without a scene reference; every change here is followed by an
	/// OnGameStateChanged event.
	/// </summary>
	public static GameStates GameState { get; private set; }

	private void Awake()
	{
		RibotController.Instance.Registry.Register(this);
		this.Subscribe<OnHeroDied>();
		this.Subscribe<OnEndReached>();
		this.Subscribe<OnPauseGame>();
	}

	private void Start()
	{
		// The handlers are attached before puzzleManager.Init, because Init raises OnPuzzleLoaded
		// during the call.
		puzzleManager.OnPuzzleLoaded += OnPuzzleLoaded;
		heroManager.onHeroLoaded += OnHeroLoaded;
		puzzleManager.Init();
		gameUIManager.Init();
	}

	private void OnDestroy()
	{
		puzzleManager.OnPuzzleLoaded -= OnPuzzleLoaded;
		heroManager.onHeroLoaded -= OnHeroLoaded;
		RibotController.Instance.Registry.Remove<GameSceneManager>();
		this.Unsubscribe<OnHeroDied>();
		this.Unsubscribe<OnEndReached>();
		this.Unsubscribe<OnPauseGame>();
	}

	private void OnPuzzleLoaded(GamePuzzle puzzle, GameBlock spawnBlock, HeroSpawn heroSpawn)
	{
		gameUIManager.Init();
		heroManager.SpawnHero(puzzle, spawnBlock, heroSpawn);
	}

	private void OnHeroLoaded(bool loaded)
	{
		if(loaded)
		{
			GameState = GameStates.Play;
			this.Publish(new OnGameStateChanged());
		}
		else
		{
			// A failed spawn tears down and rebuilds the same level.
			puzzleManager.DestroyCurrentPuzzle();
			puzzleManager.Init();
			this.Publish(new OnRestartLevel());
		}
	}

	public void RestartLevel()
	{
		GameState = GameStates.Stopped;
		this.Publish(new OnGameStateChanged());
		heroManager.DestroyHero();
		puzzleManager.DestroyCurrentPuzzle();
		puzzleManager.Init();
		this.Publish(new OnRestartLevel());
	}

	void IEventHandler<OnHeroDied>.Handle(OnHeroDied @event)
	{
		GameState = GameStates.Stopped;
		this.Publish(new OnGameStateChanged());
	}

	void IEventHandler<OnEndReached>.Handle(OnEndReached @event)
	{
		GameState = GameStates.Stopped;
		this.Publish(new OnGameStateChanged());
		heroManager.DestroyHero();
		puzzleManager.DestroyCurrentPuzzle();
		// If no next level loads, the scene stays stopped with no puzzle.
		if(LevelManager.Instance.TryLoadNextLevel())
		{
			puzzleManager.Init();
		}
	}

	void IEventHandler<OnPauseGame>.Handle(OnPauseGame @event)
	{
		if(@event.Paused)
		{
			GameState = GameStates.Paused;
		}
		else
		{
			GameState = GameStates.Play;
		}
		this.Publish(new OnGameStateChanged());
	}
}
