/*
 * Event types sent over the RibotFramework bus by Publish and received by IEventHandler
 * subscribers. Each one that carries data takes it in its constructor and exposes it read-only.
 * OnEndReached, OnCancelPressed, OnButtonPressed and DoorOpened carry no data.
 */
using RibotFramework;

public class OnEndReached : Event
{
    public OnEndReached() { }
}

public class OnPauseGame : Event
{
    public bool Paused { get; private set; }
    public OnPauseGame(bool paused)
    {
        Paused = paused;
    }
}

public class OnCancelPressed : Event { }

public class OnHeroMoving : Event
{
    public bool IsMoving { get; private set; }
    public OnHeroMoving(bool isMoving)
    {
        IsMoving = isMoving;
    }
}

public class OnHeroTeleport : Event
{
    public GameBlock StartBlock { get; private set; }
    public OnHeroTeleport(GameBlock startBlock)
    {
        StartBlock = startBlock;
    }
}

public class OnButtonPressed : Event
{
    public OnButtonPressed() { }
}

public class OnEnemyKilled : Event
{
    public Tile.ItemType ItemType { get; private set; }
    public OnEnemyKilled(Tile.ItemType itemType)
    {
        ItemType = itemType;
    }
}

public class DoorOpened : Event
{
    public DoorOpened() { }
}
