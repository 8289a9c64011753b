/*
 * Editor panel that marks the selected block as the hero's spawn point and sets which way the hero
 * faces there. Awake copies any existing spawn from the editor hero manager and wires the toggle
 * and the four direction buttons. When the panel is enabled, it checks whether the first selected
 * block holds the spawn and shows or hides the outline and direction controls to match. Toggling
 * places or clears the spawn on that block, and the direction buttons replace it with a new
 * facing. Every change goes through SetNewHeroSpawn, which updates the visuals and publishes the
 * new spawn or null.
 */
using RibotFramework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelHeroActivator : MonoBehaviour
{
    [SerializeField] private Button heroActivator;
    [SerializeField] private Button northBtn, westBtn, southBtn, eastBtn;
    [SerializeField] private Image heroOutline;
    [SerializeField] private Image outlineSelector;
    /// <summary>
    /// Keeps the four direction lambdas so the same delegate instances can be removed in OnDestroy,
    /// because a new lambda would not match the registered one. The order is N, W, S, E, and the
    /// indexes used below depend on it.
    /// </summary>
    private List<UnityEngine.Events.UnityAction> changeDirectionActions;

    private EditorPuzzleBehaviour editorPuzzleBehaviour;
    private HeroSpawn heroSpawn;

    private void Awake()
    {
        EditorHeroManager foundHeroManager = RibotController.Instance.Registry.Resolve<EditorHeroManager>();
        if (foundHeroManager != null)
        {
            // When no hero manager is registered, heroSpawn stays null and the first toggle
            // creates one.
            heroSpawn = new HeroSpawn(foundHeroManager.HeroSpawn.x, foundHeroManager.HeroSpawn.y, foundHeroManager.HeroSpawn.facingDirection);
        }

        heroActivator.onClick.AddListener(ToggleHeroActivator);

        changeDirectionActions = new List<UnityEngine.Events.UnityAction>()
        {
            new UnityEngine.Events.UnityAction(() => ChangeHeroDirection(CardinalPoints.N)),
            new UnityEngine.Events.UnityAction(() => ChangeHeroDirection(CardinalPoints.W)),
            new UnityEngine.Events.UnityAction(() => ChangeHeroDirection(CardinalPoints.S)),
            new UnityEngine.Events.UnityAction(() => ChangeHeroDirection(CardinalPoints.E))
        };

        northBtn.onClick.AddListener(changeDirectionActions[0]);
        westBtn.onClick.AddListener(changeDirectionActions[1]);
        southBtn.onClick.AddListener(changeDirectionActions[2]);
        eastBtn.onClick.AddListener(changeDirectionActions[3]);
    }

    private void OnEnable()
    {
        // Resolved on every enable; if it is missing, the panel logs an error and leaves its
        // visuals unchanged.
        editorPuzzleBehaviour = RibotController.Instance.Registry.Resolve<EditorPuzzleBehaviour>();
        if (editorPuzzleBehaviour == null)
        {
            Debug.LogError("Couldn't find the puzzle behaviour");
            return;
        }
        Block block = editorPuzzleBehaviour.GetSelectedBlockAt(0);

        if (block == null)
        {
            return;
        }
        // The spawn matches only when both coordinates equal the block's. For example, a spawn at
        // (2,3) with block (2,3) shows the outline and enables the direction buttons, while block
        // (2,4) hides the outline.
        if (heroSpawn != null && heroSpawn.x == block.Coord.x && heroSpawn.y == block.Coord.y)
        {
            heroOutline.gameObject.SetActive(true);
            ShowButtons(true);
        }
        else
        {
            heroOutline.gameObject.SetActive(false);
        }
    }

    private void SetNewHeroSpawn(HeroSpawn newSpawn)
    {
        heroSpawn = newSpawn;
        if (newSpawn == null)
        {
            heroOutline.gameObject.SetActive(false);
            ShowButtons(false);
        }
        else
        {
            // Any facing other than N, S or W, including E, moves the selector onto the east
            // button.
            switch (newSpawn.facingDirection)
            {
                case CardinalPoints.N:
                    outlineSelector.transform.SetParent(northBtn.transform);
                    break;
                case CardinalPoints.S:
                    outlineSelector.transform.SetParent(southBtn.transform);
                    break;
                case CardinalPoints.W:
                    outlineSelector.transform.SetParent(westBtn.transform);
                    break;
                default:
                    outlineSelector.transform.SetParent(eastBtn.transform);
                    break;
            }
            // Resetting the local position after reparenting puts the selector at the chosen
            // button's origin.
            outlineSelector.transform.localPosition = Vector3.zero;
            heroOutline.gameObject.SetActive(true);
            ShowButtons(true);
        }
        // Published for both placement and removal, so subscribers receive null when the spawn is
        // cleared.
        this.Publish(new OnHeroSpawnSelected(heroSpawn));
    }
    private void ShowButtons(bool show)
    {
        northBtn.interactable = westBtn.interactable = southBtn.interactable = eastBtn.interactable = show;
        outlineSelector.gameObject.SetActive(show);
    }

    private void OnDisable()
    {
        ShowButtons(false);
        heroOutline.gameObject.SetActive(false);
    }

    /// <summary>
    /// Toggles the hero activator
    /// </summary>
    private void ToggleHeroActivator()
    {
        Block block = editorPuzzleBehaviour.GetSelectedBlockAt(0);

        if (block == null)
        {
            return;
        }

        if (heroSpawn != null && heroSpawn.x == block.Coord.x && heroSpawn.y == block.Coord.y)
        {
            SetNewHeroSpawn(null);
        }
        else
        {
            // A newly placed spawn faces east; a second toggle on the same block removes it.
            SetNewHeroSpawn(new HeroSpawn(block.Coord.x, block.Coord.y, CardinalPoints.E));
        }
    }
    private void ChangeHeroDirection(CardinalPoints direction)
    {
        // Keeps the current coordinates and changes only the facing, by building a new HeroSpawn;
        // this relies on heroSpawn being non-null.
        SetNewHeroSpawn(new HeroSpawn(heroSpawn.x, heroSpawn.y, direction));
    }

    private void OnDestroy()
    {
        editorPuzzleBehaviour = null;
        heroActivator.onClick.RemoveListener(ToggleHeroActivator);

        northBtn.onClick.RemoveListener(changeDirectionActions[0]);
        westBtn.onClick.RemoveListener(changeDirectionActions[1]);
        southBtn.onClick.RemoveListener(changeDirectionActions[2]);
        eastBtn.onClick.RemoveListener(changeDirectionActions[3]);
        changeDirectionActions = null;
    }
}
