using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.StandIn;
using UnityEngine.UI;

/// <summary>
/// The user's typed commands, one a line, carried out on the running player.
/// </summary>
public class Commands
{
    public const string Help = "commands: show | click NAME[#N] | set NAME VALUE | tap X Y | drag X1 Y1 X2 Y2 | key NAME SECONDS | down NAME | up NAME | stick H V SECONDS | wait SECONDS | quit";
    /// <summary>
    /// Child objects with these names get no line of their own in Show; DescribeBlock reports them
    /// on their block's line instead.
    /// </summary>
    private static readonly string[] SlotNames = { "Access", "Item", "CoordText", "Movable", "Print", "CanMoveMark" };
    /// <summary>The frames that run after each command, as a user's short pause.</summary>
    public const float SettleTime = 0.1f;
    private readonly TextWriter output;

    public Commands(TextWriter output) { this.output = output; }

    /// <summary>Registers the scenes and starts afresh on the given one.</summary>
    public static void Start(int scene)
    {
        Scenes.Register();
        PlayerLoop.Start(scene);
        PlayerLoop.Run(SettleTime);
    }

    public void Execute(string line)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // The text after the first word, inner spaces kept, so click can name a control whose
        // label holds spaces.
        string rest = line.Trim().Substring(words[0].Length).Trim();
        // Numbers are read with the invariant culture, so 0.5 means a half on any machine. A
        // missing word throws IndexOutOfRangeException, which the catch below turns into the help
        // text.
        float F(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        try
        {
            switch (words[0].ToLowerInvariant())
            {
                case "show": Show(); return;
                case "click": Click(rest); break;
                case "set": Set(words[1], F(2)); break;
                case "tap": output.WriteLine("tapped " + (PlayerLoop.Tap(new Vector2(F(1), F(2)))?.name ?? "nothing")); break;
                case "drag": output.WriteLine("dragged " + (PlayerLoop.Drag(new Vector2(F(1), F(2)), new Vector2(F(3), F(4)), 0.3f)?.name ?? "nothing")); break;
                // The key is held for the given seconds of frames and then released.
                case "key": PlayerLoop.SetKey(Key(words[1]), true); PlayerLoop.Run(F(2)); PlayerLoop.SetKey(Key(words[1]), false); break;
                case "down": PlayerLoop.SetKey(Key(words[1]), true); break;
                case "up": PlayerLoop.SetKey(Key(words[1]), false); break;
                case "stick": Stick(F(1), F(2), F(3)); break;
                case "wait": PlayerLoop.Run(F(1)); return;
                case "quit": Application.Quit(); return;
                default: output.WriteLine(Help); return;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            // A missing argument, a bad number or an unknown key name prints the help and skips
            // the settle time.
            output.WriteLine(Help);
            return;
        }
        // Only commands that act on the scene reach here; show, wait, quit and unknown words
        // return earlier.
        PlayerLoop.Run(SettleTime);
    }

    /// <summary>
    /// Case is ignored, so leftarrow names LeftArrow. An unknown name throws ArgumentException,
    /// which Execute catches.
    /// </summary>
    private static KeyCode Key(string name) => Enum.Parse<KeyCode>(name, true);

    /// <summary>An active control by object name, label or image; NAME#N takes the N-th of several.</summary>
    public static T Find<T>(string name) where T : Selectable
    {
        // N counts from zero, so Back#1 is the second match. A name that starts with # or has no
        // number after it is looked up whole, with index 0.
        int index = 0, hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index)) name = name.Substring(0, hash);
        // Matches follow hierarchy order. A control matches by its object name, the text of its
        // first labelled child, or its image's sprite name.
        return PlayerLoop.Roots.SelectMany(PlayerLoop.Hierarchy).Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>())
            .Where(c => c != null && (c.gameObject.name == name || Label(c.gameObject) == name || c.GetComponent<Image>()?.sprite?.name == name))
            .Skip(index).FirstOrDefault();
    }

    private void Click(string name)
    {
        var control = Find<Selectable>(name);
        if (control == null) output.WriteLine($"no active button or toggle '{name}'");
        else if (!control.interactable) output.WriteLine($"'{name}' is not interactable");
        else PlayerLoop.Click(control);
    }

    private void Set(string name, float value)
    {
        var slider = Find<Slider>(name);
        if (slider == null) output.WriteLine($"no active slider '{name}'");
        else slider.value = value;
    }

    /// <summary>Holds the on-screen joystick pushed by (H, V) background radii for the given time.</summary>
    private void Stick(float h, float v, float seconds)
    {
        var joystick = UnityEngine.Object.FindObjectOfType<Joystick>();
        if (joystick == null) { output.WriteLine("no active joystick"); return; }
        // The joystick's first child is taken as its background; GameScene builds it that way.
        var background = (RectTransform)joystick.transform.GetChild(0);
        var press = (Vector2)joystick.transform.position + background.anchoredPosition;
        var data = new PointerEventData(EventSystem.current) { position = press };
        joystick.OnPointerDown(data);
        // (H, V) counts in background radii: with a 100 by 100 background, H 1 and V -0.5 move the
        // pointer by (50, -25).
        data.position = press + new Vector2(h, v) * (background.sizeDelta / 2);
        joystick.OnDrag(data);
        PlayerLoop.Run(seconds);
        // The pointer is released only after the run, so the push lasts for every frame of it.
        joystick.OnPointerUp(data);
    }

    /// <summary>
    /// The text of the first direct child that has a Text, or null.
    /// </summary>
    private static string Label(GameObject go) => go.transform.Cast<Transform>().Select(t => t.GetComponent<Text>()?.text).FirstOrDefault(t => t != null);

    /// <summary>
    /// A missing, disabled or inactive renderer, or one without a sprite, shows as -.
    /// </summary>
    private static string Sprite(SpriteRenderer renderer) => renderer != null && renderer.enabled && renderer.gameObject.activeSelf ? renderer.sprite?.name ?? "-" : "-";

    /// <summary>Prints what the screen holds: every active object that shows something, indented under its parent.</summary>
    public void Show()
    {
        foreach (var root in PlayerLoop.Roots) Show(root, 0);
    }

    // A block's slots are told on the block's line; what they hold is shown under it.
    private void Show(GameObject go, int depth)
    {
        // An inactive object hides its whole subtree.
        if (!go.activeSelf) return;
        var block = go.GetComponent<Block>();
        string line = SlotNames.Contains(go.name) ? null : block != null ? DescribeBlock(block) : Describe(go);
        if (line != null) output.WriteLine(new string(' ', depth * 2) + line);
        // Buttons and heroes describe themselves in one line; their children are not listed.
        if (go.GetComponent<Button>() != null || go.GetComponent<HeroBehaviour>() != null) return;
        // Objects with no line of their own leave their children at the same indent.
        foreach (Transform child in go.transform)
            Show(child.gameObject, line != null ? depth + 1 : depth);
    }

    private static string DescribeBlock(Block block)
    {
        // Slots are keyed by child name. Access and Item must exist, while Movable (game blocks)
        // and CanMoveMark (editor tiles) are optional. A child without a SpriteRenderer maps to
        // null.
        var slots = block.transform.Cast<Transform>().ToDictionary(t => t.gameObject.name, t => t.GetComponent<SpriteRenderer>());
        var text = new StringBuilder($"block {block.Coord} at {(Vector2)block.transform.position} order {block.SortingOrder} floor {Sprite(block.floorSlot)}");
        text.Append($" access {Sprite(slots["Access"])} item {Sprite(slots["Item"])}");
        // Alpha is printed only when the floor is see-through.
        if (block.floorSlot.color.a < 1) text.Append($" alpha {block.floorSlot.color.a:0.##}");
        if (slots.TryGetValue("Movable", out var movable) && movable.gameObject.activeSelf) text.Append(" movable");
        if (slots.TryGetValue("CanMoveMark", out var canMove) && canMove.gameObject.activeSelf) text.Append(" can-move");
        if (block.transform.localScale.x != 1) text.Append($" scale {block.transform.localScale.x:0.##}");
        return text.ToString();
    }

    private static string Describe(GameObject go)
    {
        string name = go.name;
        if (go.GetComponent<HeroBehaviour>() is HeroBehaviour hero)
        {
            // The animation comes from the first active skeleton child; an empty track 0 shows as
            // -.
            var skeleton = go.transform.Cast<Transform>().Select(t => t.GetComponent<SkeletonAnimation>()).First(s => s.gameObject.activeSelf);
            return $"hero facing {hero.FacingDirection} item {hero.CurrentItem} animation {skeleton.AnimationState.GetCurrent(0)?.Animation.Name ?? "-"}";
        }
        // Buttons are tested before Text and Image, since a button object also carries an Image.
        if (go.GetComponent<Button>() is Button button)
            return $"[{name}]" + (Label(go) is string label ? $" \"{label}\"" : "") + (go.GetComponent<Image>().sprite is Sprite s ? " image " + s.name : "") + (button.interactable ? "" : " (not interactable)");
        if (go.GetComponent<Toggle>() is Toggle toggle) return $"[{name}] toggle {(toggle.isOn ? "on" : "off")}";
        if (go.GetComponent<Slider>() is Slider slider) return $"[{name}] slider {slider.value:0.##}";
        if (go.GetComponent<Text>() is Text text) return $"{name}: \"{text.text}\"";
        if (go.GetComponent<Image>() is Image image) return $"{name} image {image.sprite?.name ?? "-"}";
        if (go.GetComponent<Light2D>() is Light2D light) return $"{name} light {light.intensity:0.##}";
        if (go.GetComponent<Camera>() is Camera camera) return $"{name} at {(Vector2)go.transform.position} size {camera.orthographicSize:0.##}";
        if (go.GetComponent<SpriteRenderer>() is SpriteRenderer renderer)
            return $"{name} {Sprite(renderer)} at {(Vector2)go.transform.position}" + (renderer.flipX ? " flipX" : "") + (renderer.flipY ? " flipY" : "");
        // Sound objects print nothing.
        if (go.GetComponent<AudioSource>() != null) return null;
        // A bare object is named only when it holds a script or has children; otherwise it is left
        // out.
        return go.GetComponent<MonoBehaviour>() != null || go.transform.childCount > 0 ? name : null;
    }
}
