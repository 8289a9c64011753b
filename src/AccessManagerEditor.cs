/*
 * On start, spawns one button prefab under the content object for each entry in AssetsContainer's
 * access sprite collection, passing its key and value to AccessButton.Init.
 */
using UnityEngine;

public class AccessManagerEditor : MonoBehaviour
{
    [SerializeField] GameObject content;
    [SerializeField] GameObject buttonPrefab;

    private void Start()
    {
        foreach (var access in AssetsContainer.Instance.AccessSprites)
        {
            GameObject buttonGO = Instantiate(buttonPrefab, content.transform);
            AccessButton button = buttonGO.GetComponent<AccessButton>();
            button.Init(access.Key, access.Value);
        }
    }
}
