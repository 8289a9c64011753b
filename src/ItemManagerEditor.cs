/*
 * On start, creates one ItemButton per Tile.ItemType value, None and End included, under the
 * content object, each initialised with AssetsContainer.GetItem for that type.
 */
using System;
using UnityEngine;

public class ItemManagerEditor : MonoBehaviour
{
    [SerializeField] GameObject content;
    [SerializeField] GameObject buttonPrefab;

    private void Start()
    {
        foreach (Tile.ItemType itemType in Enum.GetValues(typeof(Tile.ItemType)))
        {
            GameObject buttonGO = Instantiate(buttonPrefab, content.transform);
            ItemButton button = buttonGO.GetComponent<ItemButton>();
            button.Init(itemType, AssetsContainer.Instance.GetItem(itemType));
        }
    }
}
