/*
 * On start, creates one FloorButton per Tile.FloorType value, None included, under the content
 * object, each initialised with AssetsContainer.GetFloor for that type, passing true.
 */
using System;
using UnityEngine;

public class FloorManagerEditor : MonoBehaviour
{
    [SerializeField] GameObject content;
    [SerializeField] GameObject buttonPrefab;

    private void Start()
    {
        foreach (Tile.FloorType floorType in Enum.GetValues(typeof(Tile.FloorType)))
        {
            GameObject buttonGO = Instantiate(buttonPrefab, content.transform);
            FloorButton button = buttonGO.GetComponent<FloorButton>();
            button.Init(floorType, AssetsContainer.Instance.GetFloor(floorType, true));
        }
    }
}
