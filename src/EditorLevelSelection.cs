using UnityEngine;

/// <summary>
/// Builds one button per level once LevelManager has read the level files.
/// </summary>
public class EditorLevelSelection : MonoBehaviour
{
    [SerializeField]
    private Transform levelButtonsParent;
    [SerializeField]
    private GameObject levelButtonPrefab;

    private GameObject btnNewLevel;

    private void Start()
    {
        InfoCenter.gameMode = Modes.Editor;

        StartCoroutine(GetLoadedLevels());
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
        Destroy(btnNewLevel);
    }

    /// <summary>
    /// Get the loaded levels when they are loaded and instanciate a button for each one.
    /// </summary>
    private System.Collections.IEnumerator GetLoadedLevels()
    {
        // Waits frame by frame until the level list exists; it never times out.
        while (LevelManager.Instance.fileInfosTxt == null)
        {
            yield return null;
        }

        // Create a button for each level.
        for (int i = 0; i < LevelManager.Instance.fileInfosTxt.Length; i++)
        {
            GameObject obj = Instantiate(levelButtonPrefab, levelButtonsParent.transform);
            // Labels are 1-based and zero-padded, e.g. index 4 gives "05 - " followed by the
            // display name.
            obj.GetComponent<ButtonInfos>().Init((i + 1).ToString("00") + " - " + LevelInfos.GetLevelDisplayName(LevelManager.Instance.fileInfosTxt[i].name));
            obj.AddComponent<LevelButton>().Init(i, null);
        }
    }
}
