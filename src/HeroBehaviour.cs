/*
 * Drives the player's hero across a grid of GameBlock tiles. DetectInputs or TryMove sets a
 * facing, FindTarget and CanReachTarget pick the next block, and Move glides the hero to it frame
 * by frame. On arrival the hero is reparented to that block, and InteractWithBlockItem applies its
 * item: pick up, open a door, fight, die, teleport or finish. The FacingDirection setter chooses
 * which of two Spine rigs is shown and which clips the animation helpers play, so it must run
 * before any animation call.
 */
using System;
using System.Collections;
using Spine.Unity;
using RibotFramework;
using UnityEngine;

public class HeroBehaviour : MonoBehaviour
{
    public Action onHeroDied;
    /// <summary>
    /// Invoked with the new item on every CurrentItem assignment, including resets to None.
    /// </summary>
    public Action<Tile.ItemType> onItemLooted;

    [SerializeField]
    private float speed = 1f;

    [Header("Front Animation")]
    [SerializeField]
    private SkeletonAnimation frontSkeleton;
    [SerializeField]
    private AnimationReferenceAsset idleFront, walkingFront, dieFront, itemFindFront, itemUseFront;
    
    [Header("Back Animation")]
    [SerializeField]
    private SkeletonAnimation backSkeleton;
    [SerializeField]
    private AnimationReferenceAsset idleBack, walkingBack, dieBack, itemFindBack, itemUseBack;

    private SkeletonAnimation currentSkeleton;
    /// <summary>
    /// These hold the clips of whichever rig is active and are filled only by the FacingDirection
    /// setter, so they stay null until a facing is assigned.
    /// </summary>
    private AnimationReferenceAsset currentIdle, currentWalking, currentDie, currentItemFind, currentItemUse;

    private CardinalPoints _lastHorizontalDirection = CardinalPoints.E;
    private CardinalPoints _lastVerticalDirection = CardinalPoints.S;
    private CardinalPoints _facingDirection = CardinalPoints.E;
    /// <summary>
    /// Holds the facing at the last clip change, so SetAnimation can restart a clip with the same
    /// name after the rig or its mirroring changes.
    /// </summary>
    private CardinalPoints lastAnimDirection;
    private const string Idle = "Idle";
    private const string Walking = "Walking";
    private string currentAnimation;

    public CardinalPoints FacingDirection
    {
        get => _facingDirection;
        // The old facing is first recorded as the last vertical or horizontal one. Then N and W
        // show the back rig and S and E the front rig; ScaleX is -1 for N and S and 1 for W and E,
        // which mirrors the rig. The current clip fields are then pointed at that rig's assets.
        set
        {
            switch (_facingDirection)
            {
                case CardinalPoints.N:
                case CardinalPoints.S:
                    _lastVerticalDirection = _facingDirection;
                    break;
                case CardinalPoints.E:
                case CardinalPoints.W:
                    _lastHorizontalDirection = _facingDirection;
                    break;
            }
        
            _facingDirection = value;

            switch (_facingDirection)
            {
                case CardinalPoints.N:
                {
                    frontSkeleton.gameObject.SetActive(false);
                    backSkeleton.gameObject.SetActive(true);
            
                    backSkeleton.Skeleton.ScaleX = -1;
                    
                    currentSkeleton = backSkeleton;
                    currentIdle = idleBack;
                    currentWalking = walkingBack;
                    currentDie = dieBack;
                    currentItemFind = itemFindBack;
                    currentItemUse = itemUseBack;
                    break;
                }
                case CardinalPoints.S:
                {
                    backSkeleton.gameObject.SetActive(false);
                    frontSkeleton.gameObject.SetActive(true);
            
                    frontSkeleton.Skeleton.ScaleX = -1;
                    
                    currentSkeleton = frontSkeleton;
                    currentIdle = idleFront;
                    currentWalking = walkingFront;
                    currentDie = dieFront;
                    currentItemFind = itemFindFront;
                    currentItemUse = itemUseFront;
                    break;
                }
                case CardinalPoints.W:
                {
                    frontSkeleton.gameObject.SetActive(false);
                    backSkeleton.gameObject.SetActive(true);
            
                    backSkeleton.Skeleton.ScaleX = 1;
                    
                    currentSkeleton = backSkeleton;
                    currentIdle = idleBack;
                    currentWalking = walkingBack;
                    currentDie = dieBack;
                    currentItemFind = itemFindBack;
                    currentItemUse = itemUseBack;
                    break;
                }
                case CardinalPoints.E:
                {
                    backSkeleton.gameObject.SetActive(false);
                    frontSkeleton.gameObject.SetActive(true);
            
                    frontSkeleton.Skeleton.ScaleX = 1;
                    
                    currentSkeleton = frontSkeleton;
                    currentIdle = idleFront;
                    currentWalking = walkingFront;
                    currentDie = dieFront;
                    currentItemFind = itemFindFront;
                    currentItemUse = itemUseFront;
                    break;
                }
                // Any other value leaves the previous rig and clips in place.
                default:
                    break;
            }
        }
    }
    
    GameBlock targetBlock;
    GamePuzzle puzzle;
    GameBlock currentBlock;
    public Tile.ItemType _currentItem;
    bool _isMoving;
    Vector2 targetWorldPosition = Vector2.zero;

    public Tile.ItemType CurrentItem
    {
        get => _currentItem;
        set
        {
            _currentItem = value;
            onItemLooted?.Invoke(_currentItem);
        }
    }

    public bool IsMoving
    {
        get => _isMoving;
        private set
        {
            // This publishes on every set, even when the value does not change, and it publishes
            // before the field is updated.
            this.Publish(new OnHeroMoving(value));
            _isMoving = value;
        }
    }

    private void Start()
    {
        // This needs currentIdle and currentSkeleton to be set already, which happens when
        // FacingDirection is assigned through Spawn.
        SetCharacterState(Idle);
    }

    public void Spawn(GamePuzzle puzzle, GameBlock spawnBlock, HeroSpawn heroSpawn)
    {
        this.puzzle = puzzle;
        SetPosition(spawnBlock, heroSpawn);
        // Resetting to None makes onItemLooted report an empty hand at spawn.
        CurrentItem = Tile.ItemType.None;
    }

    private void SetPosition(GameBlock spawnBlock, HeroSpawn heroSpawn)
    {
        transform.SetParent(spawnBlock.transform);
        // The hero sits half a unit above the block's origin. DetectInputs and TryMove add the
        // same offset to targetWorldPosition, so the hero stands at the same height on every
        // block.
        transform.localPosition = Vector3.up * .5f;
        FacingDirection = heroSpawn.facingDirection;

        currentBlock = spawnBlock;
    }

    private void SetAnimation(AnimationReferenceAsset animation, bool loop, float timeScale)
    {
        // Returns early when a clip with the same name is already playing for the same facing, so
        // repeated SetCharacterState(Walking) calls don't restart the loop. A facing change forces
        // a restart because the other rig or the mirroring is now active.
        if (animation.name.Equals(currentAnimation) && lastAnimDirection == FacingDirection)
        {
            return;
        }

        lastAnimDirection = FacingDirection;
        // Setting track 0 replaces whatever was playing there; Die later reads this same track.
        currentSkeleton.state.SetAnimation(0, animation, loop).TimeScale = timeScale;
        currentAnimation = animation.name;
    }

    /// <summary>
    /// Strings other than Idle or Walking are ignored.
    /// </summary>
    private void SetCharacterState(string state)
    {
        if (state.Equals(Idle))
        {
            SetAnimation(currentIdle, true, 1f);
        }
        else if (state.Equals(Walking))
        {
            SetAnimation(currentWalking, true, 1f);
        }
    }

    private void FindTarget()
    {
        var myPos = currentBlock.Coord;

        // Rows grow southward: N decrements y and S increments it. Example: at (2,3), facing N
        // targets (2,2) and facing E targets (3,3).
        switch (FacingDirection)
        {
            case CardinalPoints.N:
                myPos.y--;
                break;
            case CardinalPoints.S:
                myPos.y++;
                break;
            case CardinalPoints.E:
                myPos.x++;
                break;
            case CardinalPoints.W:
                myPos.x--;
                break;
        }

        // The result is null when the coordinate has no block or the block there is not a
        // GameBlock.
        targetBlock = puzzle.GetBlockAt(myPos.x, myPos.y) as GameBlock;
    }

    private bool CanReachTarget()
    {
        if (targetBlock == null)
            return false;

        // Either door type blocks entry unless the hero holds the Key.
        if (targetBlock.Tile.Item == Tile.ItemType.DoorHorizontal || targetBlock.Tile.Item == Tile.ItemType.DoorVertical)
        {
            if (CurrentItem != Tile.ItemType.Key)
                return false;
        }
        
        // Otherwise the choice is left to the pair's IsCommunicating.
        return currentBlock.IsCommunicating(targetBlock);
    }

    public void DetectInputs()
    {
        // No new direction is read mid-move, so one key press commits the hero to a full tile
        // step.
        if (IsMoving)
            return;

        bool isDirectionChosenThisFrame;

        // Keys are checked in the order left, right, up, down; when several are held, only the
        // first match counts.
        if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
        {
            FacingDirection = CardinalPoints.W;
            isDirectionChosenThisFrame = true;
        }
        else if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
        {
            FacingDirection = CardinalPoints.E;
            isDirectionChosenThisFrame = true;
        }
        else if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
        {
            FacingDirection = CardinalPoints.N;
            isDirectionChosenThisFrame = true;
        }
        else if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
        {
            FacingDirection = CardinalPoints.S;
            isDirectionChosenThisFrame = true;
        }
        else
        {
            isDirectionChosenThisFrame = false;
        }

        // The facing turns even when the target is unreachable, so the hero can face a wall
        // without moving.
        if (isDirectionChosenThisFrame)
        {
            FindTarget();
            if (CanReachTarget())
            {
                targetWorldPosition = targetBlock.transform.position + Vector3.up * .5f;
                IsMoving = true;
                SetCharacterState(Walking);
            }
        }
    }

    public void Move()
    {
        if (!IsMoving)
             return;

        // Example: speed 1 and a 0.02 s frame advance the hero 0.02 units. MoveTowards never
        // overshoots the target.
        var step = speed * Time.deltaTime;
        transform.position = Vector3.MoveTowards(transform.position, targetWorldPosition, step);

        // Within 0.005 units the step is done. The position snaps exactly, then currentBlock and
        // the parent become the target. The item is applied before targetBlock is cleared because
        // InteractWithBlockItem reads targetBlock.
        if (Vector3.Distance(transform.position, targetWorldPosition) < 0.005) // Animation done
        {
            SetCharacterState(Idle);
            IsMoving = false;
            transform.position = targetWorldPosition;
            currentBlock = targetBlock;
            transform.SetParent(targetBlock.transform);
            InteractWithBlockItem();
            // Reset target block
            targetBlock = null;
        }
    }

    private void InteractWithBlockItem()
    {
        // This runs after Move has made targetBlock the current block, so both refer to the tile
        // just entered.
        if (targetBlock == null)
            return;

        // The held item is captured before any change, so a Key or Sword pickup can leave it on
        // the tile as a swap. Example: holding a Key and stepping on a Sword leaves the Key there.
        var previousItem = CurrentItem;
        
        switch (targetBlock.Tile.Item)
        {
            case Tile.ItemType.Key:
            {
                SetAnimation(currentItemFind, false,1f);
                CurrentItem = Tile.ItemType.Key;
                targetBlock.SetTileItem(previousItem);
                break;
            }
            case Tile.ItemType.DoorHorizontal:
            case Tile.ItemType.DoorVertical:
            {
                // Entering a door uses up the Key, which CanReachTarget required, and clears the
                // door from the tile.
                SetAnimation(currentItemUse, false, 1f);
                this.Publish(new DoorOpened());
                CurrentItem = Tile.ItemType.None;
                targetBlock.SetTileItem(Tile.ItemType.None);
                break;
            }
            case Tile.ItemType.Sword:
            {
                SetAnimation(currentItemFind, false, 1f);
                CurrentItem = Tile.ItemType.Sword;
                targetBlock.SetTileItem(previousItem);
                break;
            }
            case Tile.ItemType.Spider:
            {
                // A Sword kills the Spider and is used up in the process; without a Sword the hero
                // dies.
                if (CurrentItem == Tile.ItemType.Sword)
                {
                    SetAnimation(currentItemUse, false, 1f);
                    this.Publish(new OnEnemyKilled(targetBlock.Tile.Item));
                    CurrentItem = Tile.ItemType.None;
                    targetBlock.SetTileItem(Tile.ItemType.None);
                }
                else
                {
                    StartCoroutine(Die());
                }
                break;
            }
            case Tile.ItemType.Ghost:
            {
                StartCoroutine(Die());
                break;
            }
            case Tile.ItemType.TeleportHorizontal:
            case Tile.ItemType.TeleportVertical:
            {
                // This publishes with the entry block. If a LinkedBlock exists, the hero jumps
                // there by reparenting with the usual half-unit offset; IsMoving is already false,
                // so there is no glide.
                this.Publish(new OnHeroTeleport(currentBlock));
                if (targetBlock.LinkedBlock != null)
                {
                    currentBlock = targetBlock.LinkedBlock;
                    transform.SetParent(targetBlock.LinkedBlock.transform);
                    transform.localPosition = Vector3.up * .5f;
                }
                break;
            }
            case Tile.ItemType.End:
            {
                this.Publish(new OnEndReached());
                break;
            }
        }
    }

    IEnumerator Die()
    {
        SetAnimation(currentDie, false, 1f);

        // If the clip hasn't finished at once, a fixed half second passes before onHeroDied fires,
        // whatever the clip's length.
        if (!currentSkeleton.AnimationState.GetCurrent(0).IsComplete)
        {
            yield return new WaitForSeconds(.5f);
        }
        
        onHeroDied?.Invoke();
    }

    public void TryMove(CardinalPoints direction)
    {
        // Only the Play state acts on the request; Loading, Paused and Stopped ignore it.
        switch (GameSceneManager.GameState)
        {
            case GameStates.Loading:
                break;
            case GameStates.Play:
            {
                if (IsMoving)
                    return;

                FacingDirection = direction;
                FindTarget();
                if (CanReachTarget())
                {
                    targetWorldPosition = targetBlock.transform.position + Vector3.up * .5f;
                    IsMoving = true;
                    SetCharacterState(Walking);
                }
                break;
            }
            case GameStates.Paused:
                break;
            case GameStates.Stopped:
                break;
        }
    }
}
