using RibotFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Added at runtime to a level list button: a click selects its level.
/// </summary>
[RequireComponent(typeof(Button))]
public class LevelButton : MonoBehaviour
{
    private int levelId;
    private string levelTitle;

    public void Init(int levelId, string levelTitle)
    {
        this.levelId = levelId;
        this.levelTitle = levelTitle;
        GetComponent<Button>().onClick.AddListener(OnLevelButtonPressed);
    }

    private void OnLevelButtonPressed()
    {
        LevelManager.Instance.SelectLevel(levelId, levelTitle);

        this.Publish(new OnButtonPressed());
    }
}
