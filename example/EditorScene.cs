using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Kit;

/// <summary>
/// Scene 2: the level editor. The puzzle objects come before the UI that resolves them in Start.
/// </summary>
public static class EditorScene
{
    public static void Build()
    {
        Scenes.Camera();
        Scenes.Assets();

        var tile = Scenes.BlockPrefab("Tile");
        // Children 0 to 2 are Access, Item and CoordText, as Scenes.BlockPrefab makes them;
        // CanMoveMark is added after them as child 3.
        tile.Add<EditorBlock>("accessSlot", tile.transform.GetChild(0).GetComponent<SpriteRenderer>(),
            "itemSlot", tile.transform.GetChild(1).GetComponent<SpriteRenderer>(), "coordText", tile.transform.GetChild(2).GetComponent<Text>(),
            "canMoveMarkSlot", Obj("CanMoveMark", tile).Add<SpriteRenderer>("sprite", Art("can_move_mark")));
        var mark = Obj("SelectedMark");
        mark.Add<SpriteRenderer>("sprite", Art("selected_mark"));
        var catcher = Obj("ClickCatcher", active: false);
        // At z -1 the catcher lies between the camera at z -10 and the plane z 0. Its 100 by 100
        // collider covers a wide area.
        catcher.transform.position = new Vector3(0, 0, -1);
        catcher.Add<BoxCollider2D>("size", new Vector2(100, 100));
        catcher.Add<EditorClickCatcher>();

        var puzzleObject = Obj("Puzzle");
        puzzleObject.Add<EditorPuzzleBehaviour>("clickCatcher", catcher, "selectedMarkTemplate", PlayerLoop.Asset(mark));
        var puzzle = puzzleObject.Add<EditorPuzzleManager>("tileTemplate", PlayerLoop.Asset(tile));

        var heroMarker = Obj("HeroMarker", active: false).Add<SpriteRenderer>("sprite", Art("hero_marker"));
        var heroes = Obj("HeroManager").Add<EditorHeroManager>("heroRenderer", heroMarker);
        // Takes the puzzle and hero managers built above, so those must come first.
        Obj("EditorSceneManager").Add<EditorSceneManager>("puzzleManager", puzzle, "heroManager", heroes);

        var ui = Obj("EditorUI");
        var tileOptions = Obj("TileOptions", ui, active: false);
        Toggle("CanMove", tileOptions).gameObject.Add<CanMoveToggle>();
        Toggle("IsMissing", tileOptions).gameObject.Add<IsMissingToggle>();
        var heroPanel = Obj("HeroPanel", tileOptions);
        var outline = Obj("HeroOutline", heroPanel, active: false).Add<Image>();
        heroPanel.Add<PanelHeroActivator>("heroActivator", Button("Hero", heroPanel), "northBtn", Button("N", heroPanel),
            "westBtn", Button("W", heroPanel), "southBtn", Button("S", heroPanel), "eastBtn", Button("E", heroPanel),
            "heroOutline", outline, "outlineSelector", Obj("Selector", heroPanel, active: false).Add<Image>());
        // Each option list sits under TileOptions, which starts inactive, so all three lists start
        // hidden with it.
        OptionList<FloorManagerEditor, FloorButton>("Floors", "FloorButton", tileOptions);
        OptionList<ItemManagerEditor, ItemButton>("Items", "ItemButton", tileOptions);
        OptionList<AccessManagerEditor, AccessButton>("Accesses", "AccessButton", tileOptions);

        var sizePanel = Obj("SizePanel", ui);
        var sizeController = sizePanel.Add<LevelSizeController>();
        // Field names are built from the edge: NW gives btnRemoveEdgeNW and btnAddEdgeNW, wired to
        // buttons RemoveNW and AddNW.
        foreach (var edge in new[] { "NW", "NE", "SE", "SW" })
            Set(sizeController, "btnRemoveEdge" + edge, Button("Remove" + edge, sizePanel), "btnAddEdge" + edge, Button("Add" + edge, sizePanel));

        ui.Add<UIManagerEditor>("levelSavedText", Text("SavedText", ui, active: false), "saveAsButton", Button("SaveAs", ui),
            "saveButton", Button("Save", ui), "panelSettings", Obj("SettingsPanel", ui, active: false), "tileOptions", tileOptions,
            "levelSizeControllerPanel", sizePanel);

        var levelList = Obj("LevelList");
        levelList.Add<EditorLevelSelection>("levelButtonsParent", Obj("Levels", levelList).transform, "levelButtonPrefab", Scenes.LevelButtonPrefab());
    }

    /// <summary>
    /// TManager must have fields named content and buttonPrefab. The button template carries an
    /// Image, a Button and a TButton.
    /// </summary>
    private static void OptionList<TManager, TButton>(string name, string buttonName, GameObject parent) where TManager : MonoBehaviour where TButton : MonoBehaviour
    {
        var list = Obj(name, parent);
        var button = Obj(buttonName);
        button.Add<Image>();
        button.Add<Button>();
        button.Add<TButton>();
        list.Add<TManager>("content", Obj("Content", list), "buttonPrefab", PlayerLoop.Asset(button));
    }
}
