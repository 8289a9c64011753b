/*
 * Tests the smaller parts on their own: the image slicer, the three joystick kinds fed pointer
 * events by hand, the RibotFramework event bus, singletons and registry entries across scene
 * changes, selecting an unknown level, and parser fallbacks. The joystick helper builds a stick
 * with a Background child, sets fields through Add and runs one frame before any event is sent.
 */
using System;
using System.Linq;
using System.Xml;
using RibotFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class PartsTests : Play
{
    [Fact]
    public void ImageSlicerCutsTheLargestSquareIntoTiles()
    {
        var image = new Texture2D(8, 6);
        // Each pixel's red value is its index, y * 8 + x, so a value names its cell: 19 is x 3, y
        // 2.
        image.SetPixels(Enumerable.Range(0, 48).Select(i => new Color(i, 0, 0)).ToArray());

        // The largest square of the 8 x 6 image is 6 x 6, taken from x 0 and y 0, and 2 cuts per
        // side give 3 x 3 tiles; slices[i, j] is column i and row j. slices[1, 0] starts at x 3, y
        // 0 (values 3, 4, 5), and the last pixel of slices[1, 1] is (5, 5), value 45.
        var slices = ImageSlicer.GetSlices(image, 2);

        Assert.Equal((3, 3), (slices[1, 1].width, slices[1, 1].height));
        var pixels = slices[1, 0].GetPixels(0, 0, 3, 3);
        Assert.Equal(new[] { 3f, 4f, 5f, 11f, 19f, 21f }, new[] { 0, 1, 2, 3, 6, 8 }.Select(i => pixels[i].r));
        Assert.Equal(45f, slices[1, 1].GetPixels(0, 0, 3, 3)[8].r);
    }

    private static (Joystick, GameObject) Joystick<T>(params object[] fields) where T : Joystick
    {
        var stick = Kit.Obj(typeof(T).Name, null, true, typeof(RectTransform));
        stick.transform.position = new Vector3(200, 200);
        var background = Kit.Obj("Background", stick, true, typeof(RectTransform));
        // The background field is given first, followed by any extra field name and value pairs.
        var joystick = stick.Add<T>(new object[] { "background", background.transform }.Concat(fields).ToArray());
        PlayerLoop.Frame();
        return (joystick, background);
    }

    private static PointerEventData Pointer(float x, float y) => new PointerEventData(EventSystem.current) { position = new Vector2(x, y) };

    [Fact]
    public void JoysticksReadThePointerAgainstTheirBackground()
    {
        Start(0);
        var (fixedStick, fixedBackground) = Joystick<FixedJoystick>();
        Assert.True(fixedBackground.activeSelf);
        // An offset of 25 reads as 0.5, so full input here is 50 units away. The drag to (400,
        // 200) is 200 units right, and its input is held to (1, 0).
        fixedStick.OnPointerDown(Pointer(200, 200));
        fixedStick.OnDrag(Pointer(225, 175));
        Assert.Equal((0.5f, -0.5f), (fixedStick.Horizontal, fixedStick.Vertical));
        fixedStick.OnDrag(Pointer(400, 200));
        Assert.Equal((1f, 0f), (fixedStick.Horizontal, fixedStick.Vertical));

        var (floating, floatingBackground) = Joystick<FloatingJoystick>();
        Assert.False(floatingBackground.activeSelf);
        floating.OnPointerDown(Pointer(300, 250));
        Assert.True(floatingBackground.activeSelf);
        // A floating stick shows its background only while pressed and moves it under the press:
        // (300, 250) minus the stick's (200, 200) gives (100, 50).
        Assert.Equal(new Vector2(100, 50), ((RectTransform)floatingBackground.transform).anchoredPosition);
        floating.OnDrag(Pointer(300, 275));
        Assert.Equal((0f, 0.5f), (floating.Horizontal, floating.Vertical));
        floating.OnPointerUp(Pointer(300, 300));
        Assert.Equal((false, 0f), (floatingBackground.activeSelf, floating.Vertical));

        var (dynamic, dynamicBackground) = Joystick<DynamicJoystick>("moveThreshold", -1f);
        Assert.False(dynamicBackground.activeSelf);
        dynamic.OnPointerDown(Pointer(300, 250));
        dynamic.OnDrag(Pointer(350, 250));
        // At 50 units right of the press the input just reaches 1 and the background stays put; at
        // 75 the background moves the extra 25 units along, to (125, 50), and the horizontal input
        // stays at 1.
        Assert.Equal(new Vector2(100, 50), ((RectTransform)dynamicBackground.transform).anchoredPosition);
        dynamic.OnDrag(Pointer(375, 250));
        Assert.Equal(new Vector2(125, 50), ((RectTransform)dynamicBackground.transform).anchoredPosition);
        Assert.Equal(1f, dynamic.Horizontal);
        dynamic.OnPointerUp(Pointer(450, 250));
        Assert.False(dynamicBackground.activeSelf);
    }

    private class Ping : RibotFramework.Event { }

    private class Listener : IEventHandler<Ping>
    {
        public int Count;
        public Action OnHandle;
        public void Handle(Ping @event) { Count++; OnHandle?.Invoke(); }
    }

    [Fact]
    public void HandlersMayChangeTheSubscriptionsWhileAnEventIsHandled()
    {
        var first = new Listener();
        var second = new Listener();
        var late = new Listener();
        // This handler changes the subscriptions while the first Publish is still running.
        first.OnHandle = () => { second.Unsubscribe<Ping>(); late.Subscribe<Ping>(); };
        // The second Subscribe by the same listener does not add a second call, as the count of 1
        // after one Publish shows.
        first.Subscribe<Ping>();
        first.Subscribe<Ping>();
        second.Subscribe<Ping>();

        this.Publish(new Ping());
        // second was unsubscribed before its turn and gets nothing; late was subscribed during
        // that Publish and gets only the next one.
        Assert.Equal((1, 0, 0), (first.Count, second.Count, late.Count));
        this.Publish(new Ping());
        Assert.Equal((2, 0, 1), (first.Count, second.Count, late.Count));
        // Leaves no listener subscribed to Ping after the test.
        first.Unsubscribe<Ping>();
        late.Unsubscribe<Ping>();
    }

    [Fact]
    public void SingletonsAndRegistrationsFollowTheirScene()
    {
        Start(0);
        var made = LevelManager.Instance;
        Run("click Play", "click 01 - Gate");
        var placed = AssetsContainer.Instance;
        Assert.Equal("AssetsContainer", placed.gameObject.name);
        Assert.NotNull(RibotController.Instance.Registry.Resolve<GameSceneManager>());

        Run("click Settings", "click MainMenu");
        // LevelManager keeps the same instance across the scene changes.
        Assert.Same(made, LevelManager.Instance);
        // The game scene's AssetsContainer is destroyed with that scene, and its GameSceneManager
        // registration is removed from the registry.
        Assert.True(placed == null);
        Assert.Null(RibotController.Instance.Registry.Resolve<GameSceneManager>());
        Assert.NotSame(placed, AssetsContainer.Instance);
        // Reading Instance again in the menu scene gives a new, live AssetsContainer.
        Assert.True(AssetsContainer.Instance != null);
    }

    [Fact]
    public void SelectingAnUnknownLevelIsRefused()
    {
        Start(0, "click Play");
        LevelManager.Instance.SelectLevel(2, "Nowhere");
        // The refusal is printed within 0.1 s, and the active scene stays at 0.
        Assert.Contains("The provided id (2) is not a valid one.", Run("wait 0.1"));
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void LevelParserFallsBackOnBadSpawnCameraAndValues()
    {
        // An empty name becomes New Level. The spawn x 4 lies outside the one-block grid, so the
        // spawn falls back to (0, 0) facing E rather than the given S. The camera lacks a size,
        // and all three of its values come back as 0.
        var outOfRange = LevelParser.LoadLevel("", 0, "<l><heroSpawn x='4' y='0' facingDirection='S'/><camera posX='1' posY='2'/><layer><slice><block floor='Lava' item='Coin' canMove='yes'/></slice></layer></l>");
        Assert.Equal(("New Level", 0, 0, CardinalPoints.E), (outOfRange.LevelName, outOfRange.HeroSpawn.x, outOfRange.HeroSpawn.y, outOfRange.HeroSpawn.facingDirection));
        Assert.Equal((0f, 0f, 0f), (outOfRange.CamInfos.posX, outOfRange.CamInfos.posY, outOfRange.CamInfos.size));
        var tile = outOfRange.TilesMatrix[0][0];
        // An unknown floor or item becomes None, and a canMove that is not a boolean gives false.
        Assert.Equal((Tile.FloorType.None, Tile.ItemType.None, false), (tile.Floor, tile.Item, tile.canMove));

        // A facing that names two directions falls back to E.
        var twoWays = LevelParser.LoadLevel("Two", 0, "<l><heroSpawn x='0' y='0' facingDirection='N,W'/><layer><slice><block/></slice></layer></l>");
        Assert.Equal(CardinalPoints.E, twoWays.HeroSpawn.facingDirection);

        // Unclosed XML raises XmlException and gives no level.
        Assert.Throws<XmlException>(() => LevelParser.LoadLevel("Broken", 0, "<l><layer>"));
    }
}
