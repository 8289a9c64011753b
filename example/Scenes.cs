using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Kit;

/// <summary>
/// The build's scenes: 0 main menu, 1 game, 2 level editor; and what they share.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // These indices are the ones passed to PlayerLoop.Start and scene loading.
        PlayerLoop.RegisterScene(0, BuildMainMenu);
        PlayerLoop.RegisterScene(1, GameScene.Build);
        PlayerLoop.RegisterScene(2, EditorScene.Build);
    }

    public static void BuildMainMenu()
    {
        var audioObject = Obj("AudioManager");
        var audio = audioObject.Add<AudioManager>("music", Audio("Music", audioObject), "buttonSound", Audio("ButtonSound", audioObject), "maxVolume", 0.8f);

        var menu = Obj("MainMenu");
        var play = Button("Play", menu);
        var settings = Button("Settings", menu);
        var credits = Button("Credits", menu);
        var quit = Button("Quit", menu);
        var settingsPanel = SettingsPanel(menu);

        // Level selection and credits start hidden, so the main menu shows first.
        var levels = Obj("LevelSelection", active: false);
        var list = Obj("Levels", levels);
        var levelsBack = Button("Back", levels);

        var creditsPanel = Obj("Credits", active: false);
        Text("CreditsText", creditsPanel, "A sliding-block puzzle");
        var creditsBack = Button("Back", creditsPanel);

        menu.Add<MainMenu>("gameButton", play, "settingsButton", settings, "creditsButton", credits, "quitButton", quit,
            "levelSelectionCanvas", levels, "creditsCanvas", creditsPanel, "settingsPanel", settingsPanel, "audioManager", audio);
        levels.Add<LevelSelectionMenu>("levelButtonsParent", list.transform, "levelButtonPrefab", LevelButtonPrefab(),
            "mainMenuButton", levelsBack, "mainMenuCanvas", menu);
        creditsPanel.Add<CreditsMenu>("mainMenuButton", creditsBack, "mainMenuCanvas", menu);
    }

    /// <summary>
    /// Shared by the main menu and the pause menu; the panel starts hidden.
    /// </summary>
    public static PanelSettings SettingsPanel(GameObject parent)
    {
        var panel = Obj("SettingsPanel", parent, active: false);
        return panel.Add<PanelSettings>("volume", Slider("MusicVolume", panel, 1), "effectsVolume", Slider("EffectsVolume", panel, 1),
            "btnSettingsBack", Button("Back", panel));
    }

    public static GameObject LevelButtonPrefab()
    {
        var button = Obj("LevelButton");
        button.Add<Image>();
        button.Add<Button>();
        button.Add<ButtonInfos>("buttonLabel", Text("Label", button));
        return PlayerLoop.Asset(button);
    }

    public static Camera Camera()
    {
        var cameraObject = Obj("Main Camera");
        // z -10 keeps the camera behind objects at z 0.
        cameraObject.transform.position = new Vector3(0, 0, -10);
        var camera = cameraObject.Add<Camera>();
        cameraObject.Add<CameraManager>();
        return camera;
    }

    public static void Assets()
    {
        // Each stone has a plain and a _fixed sprite. The array interleaves them as stone1,
        // stone1_fixed, stone2, and so on, ten in all.
        string[] stones = { "stone1", "stone2", "stone_spikes", "stone_hole", "stone_cage" };
        Func<string, GameObject> light = name =>
        {
            var go = Obj(name);
            // Each light prefab has a Light2D wired into its GlowingLight.
            go.Add<GlowingLight>("glowingLight", go.Add<Light2D>());
            return PlayerLoop.Asset(go);
        };
        var bullet = Obj("TeleportBullet");
        bullet.Add<SpriteRenderer>("sprite", Art("bullet"));
        // One sprite per set of four bits, its index equal to its CardinalPoints value: bit 0 N,
        // bit 1 S, bit 2 E, bit 3 W. Bits 5 give access_NE, and 0 gives access_none.
        var accesses = Enumerable.Range(0, 16).Select(bits =>
        {
            var access = new SpriteAccess();
            Set(access, "sprite", Art("access_" + (bits == 0 ? "none" : string.Concat("NSEW".Where((c, i) => (bits & (1 << i)) != 0)))),
                "accessType", (CardinalPoints)bits);
            return access;
        }).ToArray();

        // The waters are water1 to water4.
        Obj("AssetsContainer").Add<AssetsContainer>(
            "empty", Art("floor_empty"), "grass", Art("grass"), "rock", Art("rock"), "wood", Art("wood"), "woodImmobile", Art("wood_fixed"),
            "stones", stones.SelectMany(s => new[] { Art(s), Art(s + "_fixed") }).ToArray(),
            "waters", Enumerable.Range(1, 4).Select(i => Art("water" + i)).ToArray(),
            "stairsLeft", Art("end_left"), "stairsRight", Art("end_right"),
            "key", Art("key"), "doorHorizontal", Art("door_h"), "doorVertical", Art("door_v"), "sword", Art("sword"),
            "lantern", Art("lantern"), "spider", Art("spider"), "ghost", Art("ghost"), "teleportHorizontal", Art("teleport_h"),
            "teleportVertical", Art("teleport_v"), "end", Art("end"), "uiKey", Art("ui_key"), "uiSword", Art("ui_sword"),
            "accessSpritesReference", accesses,
            "candleLightPrefab", light("CandleLight"), "endOfLevelLightPrefab", light("EndLight"),
            "teleportLightPrefab", light("TeleportLight"), "teleportBullet", PlayerLoop.Asset(bullet));
    }

    /// <summary>A grid tile: floor renderer, access and item slots above it, a coordinate label, a collider.</summary>
    public static GameObject BlockPrefab(string name)
    {
        // Child order matters: Access is 0, Item 1 and CoordText 2, and the game and editor scenes
        // fetch them by index.
        var block = Obj(name);
        block.Add<SpriteRenderer>();
        block.Add<BoxCollider2D>("size", new Vector2(0.8f, 0.4f));
        Obj("Access", block).Add<SpriteRenderer>();
        Obj("Item", block).Add<SpriteRenderer>();
        Text("CoordText", block);
        return block;
    }
}
