/*
 * Spawns and drives the hero. It registers itself in the framework registry on Awake and listens
 * for block slide events. From OnBlockSlideStarted until OnBlockSlideEnded, Update and TryMove do
 * nothing. In the Play state, each frame forwards input detection and movement to HeroBehaviour.
 * SpawnHero must run before play, since heroBehaviour is unset until then. Hero death is published
 * as an event, the hero is destroyed, and onHeroLoaded reports false.
 */
using RibotFramework;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameHeroManager : MonoBehaviour,
    IEventHandler<OnBlockSlideStarted>,
    IEventHandler<OnBlockSlideEnded>
{
    [SerializeField] private GameObject heroPrefab;
    private HeroBehaviour heroBehaviour;
    /// <summary>
    /// Reads heroBehaviour directly, so it needs a spawned hero.
    /// </summary>
    public bool IsMoving => heroBehaviour.IsMoving;

    public System.Action<bool> onHeroLoaded;
    private bool puzzleIsMoving = false;

    private void Awake()
    {
        RibotController.Instance.Registry.Register(this);
        this.Subscribe<OnBlockSlideStarted>();
        this.Subscribe<OnBlockSlideEnded>();
    }

    private void OnDestroy()
    {
        RibotController.Instance.Registry.Remove<GameHeroManager>();
        this.Unsubscribe<OnBlockSlideStarted>();
        this.Unsubscribe<OnBlockSlideEnded>();
    }

    private void Update()
    {
        if (puzzleIsMoving) return;

        switch (GameSceneManager.GameState)
        {
            case GameStates.Loading:
                break;
            case GameStates.Play:
                heroBehaviour.DetectInputs();
                heroBehaviour.Move();
                break;
            case GameStates.Paused:
                break;
            case GameStates.Stopped:
                break;
        }
    }

    public void SpawnHero(GamePuzzle puzzle, GameBlock spawnBlock, HeroSpawn heroSpawn)
    {
        var newHeroPrefab = GameObject.Instantiate(heroPrefab, null);
        heroBehaviour = newHeroPrefab.GetComponent<HeroBehaviour>();
        // Callbacks are attached before Spawn runs, so any death or loot raised during Spawn is
        // already forwarded.
        SubscribeHeroBehaviour(true);
        heroBehaviour.Spawn(puzzle, spawnBlock, heroSpawn);
        onHeroLoaded?.Invoke(true);
    }

    public void DestroyHero()
    {
        SubscribeHeroBehaviour(false);
        // The callbacks are detached first, so the destroyed hero cannot call back.
        GameObject.Destroy(heroBehaviour.gameObject);
    }

    private void SubscribeHeroBehaviour(bool value)
    {
        if (value)
        {
            heroBehaviour.onHeroDied += OnHeroDied;
            heroBehaviour.onItemLooted += OnItemLooted;
        }
        else
        {
            heroBehaviour.onHeroDied -= OnHeroDied;
            heroBehaviour.onItemLooted -= OnItemLooted;
        }
    }

    private void OnHeroDied()
    {
        // The event is published before the hero is destroyed, and listeners of onHeroLoaded hear
        // false last.
        this.Publish(new OnHeroDied());
        DestroyHero();
        onHeroLoaded?.Invoke(false);
    }

    private void OnItemLooted(Tile.ItemType itemType)
    {
        this.Publish(new OnItemLooted(itemType));
    }

    public void TryMove(CardinalPoints direction)
    {
        // Same gating as Update: no moves during a slide or outside Play.
        if (puzzleIsMoving) return;

        switch (GameSceneManager.GameState)
        {
            case GameStates.Loading:
                break;
            case GameStates.Play:
                heroBehaviour.TryMove(direction);
                break;
            case GameStates.Paused:
                break;
            case GameStates.Stopped:
                break;
        }
    }

    void IEventHandler<OnBlockSlideStarted>.Handle(OnBlockSlideStarted @event)
    {
        puzzleIsMoving = true;
    }

    void IEventHandler<OnBlockSlideEnded>.Handle(OnBlockSlideEnded @event)
    {
        puzzleIsMoving = false;
    }
}
