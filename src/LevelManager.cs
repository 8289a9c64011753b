/*
 * Gathers the level text assets from Resources/Levels and parses the chosen one into
 * CurrentLevelInfos. Depending on InfoCenter.gameMode it then loads scene 1 or has the editor
 * rebuild its grid. It refreshes the asset list whenever scene 0 loads and walks through the list
 * in order for TryLoadNextLevel. Edits from the editor go to LevelParser to be validated and
 * saved.
 */
using RibotFramework;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : Singleton<LevelManager>
{
    public TextAsset[] fileInfosTxt = null;
    
    public LevelInfos CurrentLevelInfos { get; private set; }

    /// <summary>
    /// This stays -1 until a level is chosen; from -1, TryLoadNextLevel moves to index 0.
    /// </summary>
    private int currentLevelId = -1;

    private static readonly object sLock = new object();

    // Init
    protected LevelManager()
    {
    }

    void Start()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        LoadLevels();
    }

    private void OnDestroy()
    {
        fileInfosTxt = null;
        // Unsubscribing keeps the static sceneLoaded event from calling into a destroyed manager.
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Returning to scene 0 reloads the list of level assets.
        if (scene.buildIndex == 0)
        {
            fileInfosTxt = null;
            LoadLevels();
        }
    }

    private void LoadLevels()
    {
        var levelsBundle = Resources.LoadAll("Levels", typeof(TextAsset));

        lock (sLock)
        {
            fileInfosTxt = new TextAsset[levelsBundle.Length];
            for (int i = 0; i < levelsBundle.Length; ++i)
            {
                fileInfosTxt[i] = (TextAsset)levelsBundle[i];
            }
        }
    }

    public void SelectLevel(int levelId, string levelTitle)
    {
        // Rejects negative ids, a missing list, and ids at or past the end of the list.
        if (levelId < 0 || fileInfosTxt == null || fileInfosTxt.Length <= levelId)
        {
            Debug.LogError("Can't load the selected level. The provided id (" + levelId +
                           ") is not a valid one.");
            return;
        }

        currentLevelId = levelId;
        // Parsing happens first so CurrentLevelInfos is ready when scene 1 starts or the editor
        // rebuilds its grid.
        CurrentLevelInfos = LevelParser.LoadLevel(levelTitle, levelId, fileInfosTxt[currentLevelId].text);

        switch (InfoCenter.gameMode)
        {
            case Modes.Game:
            {
                SceneManager.LoadScene(1);
                break;
            }
            // The editor stays in its scene and rebuilds its grid from the chosen level.
            case Modes.Editor:
            {
                RibotController.Instance.Registry.Resolve<EditorSceneManager>().RestartLevel();
                break;
            }
        }
    }

    /// <summary>
    /// Saves the level edited in the editor scene; OnLevelSaved is published when it succeeds.
    /// </summary>
    public void SaveCurrentLevel(bool asSave)
    {
        var registry = RibotController.Instance.Registry;
        var camera = registry.Resolve<Camera>();
        // The grid, the hero spawn and the camera's x, y and orthographic size come from services
        // in the registry. The save keeps the current level's name.
        if (LevelParser.TrySaveLevel(registry.Resolve<EditorPuzzleManager>().Puzzle.Blocks.ToTileMatrix(), registry.Resolve<EditorHeroManager>().HeroSpawn,
                CurrentLevelInfos.LevelName, camera.transform.position.x, camera.transform.position.y, camera.orthographicSize, asSave, out string filePath))
        {
            this.Publish(new OnLevelSaved(filePath));
        }
    }

    public void EditLevelInfos(Tile[][] tileMatrix, HeroSpawn heroSpawn)
    {
        // Name, index and camera framing are kept; only the grid and spawn are replaced by the
        // validated result.
        CurrentLevelInfos =
            LevelParser.ValidateLevel(CurrentLevelInfos.LevelName, CurrentLevelInfos.LevelIndex, tileMatrix, heroSpawn, CurrentLevelInfos.CamInfos);
    }

    public bool TryLoadNextLevel()
    {
        // With 5 levels, being at index 4 returns to the menu and gives false. Otherwise the index
        // advances and the next level is parsed, and loading the scene is left to the caller.
        if (currentLevelId >= fileInfosTxt.Length - 1)
        {
            GoToStartMenu();
            return false;
        }
        
        ++currentLevelId;
        
        CurrentLevelInfos = LevelParser.LoadLevel(LevelInfos.GetLevelDisplayName(Instance.fileInfosTxt[currentLevelId].name), currentLevelId, fileInfosTxt[currentLevelId].text);
        return true;
    }

    public void GoToStartMenu()
    {
        if (SceneManager.GetActiveScene().buildIndex != 0)
        {
            SceneManager.LoadScene(0);
        }
        else
        {
            // In scene 0 already, only an error is logged.
            Debug.LogError("Show start menu");
        }
    }
}
