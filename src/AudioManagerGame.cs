/*
 * Extends the base audio manager with in-game sound effects, each played in response to one
 * gameplay event. Init chains to the base subscription and adds six more, and Reset removes them
 * again in the same way when the object is destroyed. Setting EffectsVolume applies one value to
 * the click source and to every effect source, so all effects always share a single level.
 */
using RibotFramework;
using UnityEngine;

public class AudioManagerGame : AudioManager,
    IEventHandler<OnBlockSlideEnded>, IEventHandler<OnHeroTeleport>,
    IEventHandler<OnEnemyKilled>, IEventHandler<OnItemLooted>,
    IEventHandler<DoorOpened>, IEventHandler<OnEndReached>
{
    [SerializeField] private AudioSource keyGrabSound;
    [SerializeField] private AudioSource flameSound;
    [SerializeField] private AudioSource doorKeySound;
    [SerializeField] private AudioSource blockSlideSound;
    [SerializeField] private AudioSource swordSound;
    [SerializeField] private AudioSource teleportSound;
    [SerializeField] private AudioSource endLevelSound;

    public override float EffectsVolume
    {
        get { return base.EffectsVolume; }
        // The base setter handles the button click source; the remaining sources are set here to
        // the same raw value.
        set
        {
            base.EffectsVolume = value;
            this.keyGrabSound.volume = value;
            this.flameSound.volume = value;
            this.doorKeySound.volume = value;
            this.blockSlideSound.volume = value;
            this.swordSound.volume = value;
            this.teleportSound.volume = value;
            this.endLevelSound.volume = value;
        }
    }

    private void Awake()
    {
        // Runs the overridden Init, so the base subscriptions and the game ones are both made.
        Init();
    }

    protected override void Init()
    {
        base.Init();
        this.Subscribe<OnBlockSlideEnded>();
        this.Subscribe<OnHeroTeleport>();
        this.Subscribe<OnEnemyKilled>();
        this.Subscribe<OnItemLooted>();
        this.Subscribe<DoorOpened>();
        this.Subscribe<OnEndReached>();
    }
    protected override void Reset()
    {
        base.Reset();
        this.Unsubscribe<OnBlockSlideEnded>();
        this.Unsubscribe<OnHeroTeleport>();
        this.Unsubscribe<OnEnemyKilled>();
        this.Unsubscribe<OnItemLooted>();
        this.Unsubscribe<DoorOpened>();
        this.Unsubscribe<OnEndReached>();
    }

    void OnDestroy()
    {
        Reset();
    }

    #region Events Management
    void IEventHandler<OnBlockSlideEnded>.Handle( OnBlockSlideEnded @event)
    {
        // A slide that ends on its starting coordinate makes no sound.
        if (@event.NewCoord != @event.PreviousCoord)
            blockSlideSound.Play();
    }

    void IEventHandler<OnHeroTeleport>.Handle( OnHeroTeleport @event)
    {
        teleportSound.Play();
    }

    void IEventHandler<OnEnemyKilled>.Handle(OnEnemyKilled @event)
    {
        // Ghosts play the flame sound and spiders the sword sound; any other enemy type is silent.
        if (@event.ItemType == Tile.ItemType.Ghost)
            flameSound.Play();
        else if (@event.ItemType == Tile.ItemType.Spider)
            swordSound.Play();
    }


    void IEventHandler<OnItemLooted>.Handle( OnItemLooted @event)
    {
        // Only keys and swords play the grab sound; other looted items are silent.
        if (@event.ItemType == Tile.ItemType.Key || @event.ItemType == Tile.ItemType.Sword)
            keyGrabSound.Play();
    }


    void IEventHandler<DoorOpened>.Handle( DoorOpened @event)
    {
        doorKeySound.Play();
    }

    void IEventHandler<OnEndReached>.Handle( OnEndReached @event)
    {
        endLevelSound.Play();
    }
    #endregion
}
