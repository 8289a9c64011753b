using Spine.Unity;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Kit;

/// <summary>
/// Scene 1: the game.
/// </summary>
public static class GameScene
{
    public static void Build()
    {
        Scenes.Camera();
        Scenes.Assets();
        Obj("CommandManager").Add<CommandManager>();
        // The puzzle, hero and UI managers are made before GameSceneManager, which takes all three
        // as fields.
        var puzzle = Obj("Puzzle").Add<GamePuzzleManager>("blockPrefab", BlockPrefab());
        var heroes = Obj("HeroManager").Add<GameHeroManager>("heroPrefab", HeroPrefab());

        var audioObject = Obj("AudioManagerGame");
        var audio = audioObject.Add<AudioManagerGame>("maxVolume", 0.8f);
        // Each name is both a field of AudioManagerGame and the argument passed to Audio for its
        // source.
        foreach (var source in new[] { "music", "buttonSound", "keyGrabSound", "flameSound", "doorKeySound", "blockSlideSound", "swordSound", "teleportSound", "endLevelSound" })
            Set(audio, source, Audio(source, audioObject));

        var pause = Obj("PauseMenu", active: false);
        var menuPanel = Obj("PausePanel", pause);
        var quitPanel = Obj("QuitPanel", pause, active: false);
        pause.Add<PauseMenu>("menuPanel", menuPanel, "btnResume", Button("Resume", menuPanel), "btnRestart", Button("Restart", menuPanel),
            "btnSettings", Button("Options", menuPanel), "btnMainMenu", Button("MainMenu", menuPanel), "btnQuit", Button("Quit", menuPanel),
            "quitPanel", quitPanel, "btnQuitYes", Button("Yes", quitPanel), "btnQuitNo", Button("No", quitPanel),
            "settingsPanel", Scenes.SettingsPanel(pause), "audioManager", audio);

        // Commands.Stick takes the joystick's first child as its background, so Background must
        // stay child 0.
        var joystick = Obj("Joystick", null, true, typeof(RectTransform));
        joystick.transform.position = new Vector3(200, 200);
        var background = Obj("Background", joystick, true, typeof(RectTransform));
        joystick.Add<FixedJoystick>("background", background.transform);
        joystick.Add<JoystickHandler>();

        var hud = Obj("HUD");
        var ui = hud.Add<UIManagerGame>("btnSettings", Button("Settings", hud), "settingsCanvas", pause, "joystick", joystick,
            "btnCancel", Button("Cancel", hud), "inventory", Obj("Inventory", hud, active: false).Add<Image>(),
            "levelTitle", Text("LevelTitle", hud));
        // Fields tuto1 to tuto7 get texts Hint1 to Hint7, all hidden at start; only the first two
        // have words. The array must hold at least seven entries for the loop.
        string[] hints = { "Slide a block into the empty slot", "Pick up the sword before the spider", "", "", "", "", "" };
        for (int i = 0; i < 7; i++)
            Set(ui, "tuto" + (i + 1), Text("Hint" + (i + 1), hud, hints[i], active: false).gameObject);

        Obj("GameSceneManager").Add<GameSceneManager>("puzzleManager", puzzle, "gameUIManager", ui, "heroManager", heroes);
    }

    private static GameObject BlockPrefab()
    {
        var block = Scenes.BlockPrefab("Block");
        // Children 0 to 2 come from Scenes.BlockPrefab. Movable (hidden at start) and Print become
        // children 3 and 4.
        block.Add<GameBlock>("accessSlot", block.transform.GetChild(0).GetComponent<SpriteRenderer>(),
            "itemSlot", block.transform.GetChild(1).GetComponent<SpriteRenderer>(), "coordText", block.transform.GetChild(2).GetComponent<Text>(),
            "movableTileSlot", Obj("Movable", block, active: false).Add<SpriteRenderer>("sprite", Art("movable_mark")),
            "printSlot", Obj("Print", block).Add<SpriteRenderer>("sprite", Art("print")));
        return PlayerLoop.Asset(block);
    }

    private static GameObject HeroPrefab()
    {
        var hero = Obj("Hero");
        var behaviour = hero.Add<HeroBehaviour>("speed", 1f, "frontSkeleton", Obj("Front", hero).Add<SkeletonAnimation>(),
            "backSkeleton", Obj("Back", hero).Add<SkeletonAnimation>());
        // Sets idleFront, idleBack and their like for both sides.
        foreach (var side in new[] { "Front", "Back" })
            Set(behaviour, "idle" + side, Anim("idle", side, 1f), "walking" + side, Anim("walk", side, 0.5f),
                "die" + side, Anim("die", side, 0.6f), "itemFind" + side, Anim("find", side, 0.5f), "itemUse" + side, Anim("use", side, 0.5f));
        return PlayerLoop.Asset(hero);
    }

    /// <summary>
    /// Anim("walk", "Front", 0.5f) names the animation walk_front.
    /// </summary>
    private static AnimationReferenceAsset Anim(string name, string side, float duration) =>
        new AnimationReferenceAsset(name + "_" + side.ToLower(), duration);
}
