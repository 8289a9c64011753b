/*
 * Shows the hero sprite on the editor grid at the level's spawn point. EditorSceneManager calls
 * SetHeroSpawn after each load, and a hero spawn event moves the sprite onto the first selected
 * block.
 */
using RibotFramework;
using UnityEngine;

public class EditorHeroManager : MonoBehaviour, IEventHandler<OnHeroSpawnSelected>
{
    [SerializeField]
    private SpriteRenderer heroRenderer = null;

    public HeroSpawn HeroSpawn { get; private set; }

    private void Start()
    {
        RibotController.Instance.Registry.Register(this);

        this.Subscribe<OnHeroSpawnSelected>();
    }

    private void OnDestroy()
    {
        this.Unsubscribe<OnHeroSpawnSelected>();
        RibotController.Instance.Registry.Remove<EditorHeroManager>();
    }

    /// <summary>
    /// A non-null heroSpawn needs a non-null spawnBlock, because the sprite is parented to that
    /// block. Passing null hides the sprite and detaches it, so destroying the blocks leaves it
    /// intact.
    /// </summary>
    public void SetHeroSpawn(Block spawnBlock, HeroSpawn heroSpawn)
    {
        HeroSpawn = heroSpawn;
        if (heroSpawn != null)
        {
            heroRenderer.transform.SetParent(spawnBlock.transform, false);
            heroRenderer.gameObject.SetActive(true);
            // N and S only set flipY, so flipX keeps whatever an earlier W or E call left.
            switch (heroSpawn.facingDirection)
            {
                case CardinalPoints.N:
                    heroRenderer.flipY = true;
                    break;
                case CardinalPoints.S:
                    heroRenderer.flipY = false;
                    break;
                case CardinalPoints.W:
                    heroRenderer.flipX = false;
                    heroRenderer.flipY = false;
                    break;
                case CardinalPoints.E:
                    heroRenderer.flipX = true;
                    heroRenderer.flipY = false;
                    break;
            }
        }
        else
        {
            heroRenderer.gameObject.SetActive(false);
            heroRenderer.transform.SetParent(null, false);
        }

        // Runs in both branches; after detaching, this local offset is also the world position.
        heroRenderer.transform.localPosition = Vector3.up * 0.5f;
    }

    void IEventHandler<OnHeroSpawnSelected>.Handle(OnHeroSpawnSelected @event)
    {
        EditorPuzzleBehaviour puzzleBehaviour = RibotController.Instance.Registry.Resolve<EditorPuzzleBehaviour>();

        if (puzzleBehaviour == null)
        {
            Debug.LogError("The puzzle behaviour couldn't be found");
            return;
        }

        // Index 0 is the earliest block still selected; the handler logs and stops when none is.
        Block spawnBlock = puzzleBehaviour.GetSelectedBlockAt(0);

        if (spawnBlock == null)
        {
            Debug.LogError("No block currently selected");
            return;
        }

        SetHeroSpawn(spawnBlock, @event.HeroSpawn);
    }
}
