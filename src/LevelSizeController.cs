/*
 * Wires eight editor buttons, a remove and an add for each diagonal edge of the puzzle, to
 * EditorPuzzleBehaviour's RemovePuzzleEdge and AddPuzzleEdge. EditorPuzzleBehaviour is resolved
 * from the registry at the end of Start, and OnDestroy removes the listeners and drops both
 * references.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RibotFramework;

public class LevelSizeController : MonoBehaviour
{
    [Header("NW Edge")]
    [SerializeField] Button btnRemoveEdgeNW;
    [SerializeField] Button btnAddEdgeNW;

    [Header("NE Edge")]
    [SerializeField] Button btnRemoveEdgeNE;
    [SerializeField] Button btnAddEdgeNE;

    [Header("SE Edge")]
    [SerializeField] Button btnRemoveEdgeSE;
    [SerializeField] Button btnAddEdgeSE;

    [Header("SW Edge")]
    [SerializeField] Button btnRemoveEdgeSW;
    [SerializeField] Button btnAddEdgeSW;

    /// <summary>
    /// Holds the exact delegates given to AddListener; RemoveListener needs those same instances,
    /// as a separately written lambda would be a different delegate and stay attached.
    /// </summary>
    List<UnityEngine.Events.UnityAction> changeEdgeActions;

    EditorPuzzleBehaviour editorPuzzleBehaviour;

    private void Start()
    {
        // Even indices remove and odd indices add, one pair per corner in the order NE, NW, SE,
        // SW; Start and ClearAll must use the same index for each button.
        changeEdgeActions = new List<UnityEngine.Events.UnityAction>
        {
            () => ChangeEdge(CardinalPoints.N | CardinalPoints.E, false), // 0
            () => ChangeEdge(CardinalPoints.N | CardinalPoints.E, true),  // 1
            () => ChangeEdge(CardinalPoints.N | CardinalPoints.W, false), // 2
            () => ChangeEdge(CardinalPoints.N | CardinalPoints.W, true),  // 3
            () => ChangeEdge(CardinalPoints.S | CardinalPoints.E, false), // 4
            () => ChangeEdge(CardinalPoints.S | CardinalPoints.E, true),  // 5
            () => ChangeEdge(CardinalPoints.S | CardinalPoints.W, false), // 6
            () => ChangeEdge(CardinalPoints.S | CardinalPoints.W, true),  // 7
        };

        btnRemoveEdgeNE.onClick.AddListener(changeEdgeActions[0]);
        btnAddEdgeNE.onClick.AddListener(changeEdgeActions[1]);
        btnRemoveEdgeNW.onClick.AddListener(changeEdgeActions[2]);
        btnAddEdgeNW.onClick.AddListener(changeEdgeActions[3]);
        btnRemoveEdgeSE.onClick.AddListener(changeEdgeActions[4]);
        btnAddEdgeSE.onClick.AddListener(changeEdgeActions[5]);
        btnRemoveEdgeSW.onClick.AddListener(changeEdgeActions[6]);
        btnAddEdgeSW.onClick.AddListener(changeEdgeActions[7]);

        editorPuzzleBehaviour = RibotController.Instance.Registry.Resolve<EditorPuzzleBehaviour>();
    }

    private void ClearAll()
    {
        btnRemoveEdgeNE.onClick.RemoveListener(changeEdgeActions[0]);
        btnAddEdgeNE.onClick.RemoveListener(changeEdgeActions[1]);
        btnRemoveEdgeNW.onClick.RemoveListener(changeEdgeActions[2]);
        btnAddEdgeNW.onClick.RemoveListener(changeEdgeActions[3]);
        btnRemoveEdgeSE.onClick.RemoveListener(changeEdgeActions[4]);
        btnAddEdgeSE.onClick.RemoveListener(changeEdgeActions[5]);
        btnRemoveEdgeSW.onClick.RemoveListener(changeEdgeActions[6]);
        btnAddEdgeSW.onClick.RemoveListener(changeEdgeActions[7]);
        changeEdgeActions = null;
        editorPuzzleBehaviour = null;
    }

    private void OnDestroy()
    {
        ClearAll();
    }

    /// <summary>
    /// direction combines the two flags naming the edge: the NW add button passes N | W with add
    /// true, calling AddPuzzleEdge(N | W).
    /// </summary>
    void ChangeEdge(CardinalPoints direction, bool add)
    {
        if (add)
        {
            editorPuzzleBehaviour.AddPuzzleEdge(direction);
        }
        else
        {
            editorPuzzleBehaviour.RemovePuzzleEdge(direction);
        }
    }
}
