/*
 * Builds the level selection screen and lets the player go back to the main menu. Start wires the
 * back button and starts a coroutine that waits for the level manager's list of level files, then
 * creates one labelled button per file. Going back hides this canvas, shows the main menu canvas
 * and publishes a button-press event.
 */
using RibotFramework;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class LevelSelectionMenu : MonoBehaviour
{
    [SerializeField] private Transform levelButtonsParent;
    [SerializeField] private GameObject levelButtonPrefab;
    [SerializeField] private Button mainMenuButton;
    [SerializeField] private GameObject mainMenuCanvas;
    private GameObject btnNewLevel;

    private void Start()
    {
        mainMenuButton.onClick.AddListener(OnBackButtonPressed);
        StartCoroutine(GetLoadedLevels());
    }

    private void OnDestroy()
    {
        mainMenuButton.onClick.RemoveListener(OnBackButtonPressed);
    }
    private void OnDisable()
    {
        Destroy(btnNewLevel);
    }
    private void OnBackButtonPressed()
    {
        gameObject.SetActive(false);
        mainMenuCanvas.SetActive(true);

        this.Publish(new OnButtonPressed());
    }

    private IEnumerator GetLoadedLevels()
    {
        // Checks once per frame until the level list is assigned; until then no buttons are
        // created.
        while (LevelManager.Instance.fileInfosTxt == null)
        {
            yield return null;
        }
        //All the loaded levels from the game
        for (int i = 0; i < LevelManager.Instance.fileInfosTxt.Length; i++)
        {
            GameObject button = Instantiate(levelButtonPrefab, levelButtonsParent.transform);
            // Numbering is one-based and zero-padded, so index 0 gives "01 - " followed by the
            // display name, and index 11 gives "12 - ".
            button.GetComponent<ButtonInfos>().Init((i + 1).ToString("00") + " - " + LevelInfos.GetLevelDisplayName(LevelManager.Instance.fileInfosTxt[i].name));
            button.AddComponent<LevelButton>().Init(i, LevelInfos.GetLevelDisplayName(LevelManager.Instance.fileInfosTxt[i].name));
        }
    }
}
