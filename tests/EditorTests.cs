/*
 * Drives the level editor through scripted input lines from the Play base (click, tap, key down
 * and up, show) and checks the text that show prints for each block: its cell, position, sorting
 * order, floor, access, item and flags such as scale 1.2 for a selected block. Each test opens a
 * level from the list through Open and then chains Run calls. Each call continues from the state
 * the earlier calls left, so the order of steps inside a test matters. In the dumps a cell (x, y)
 * sits at ((x - y) * 0.5, -(x + y) * 0.25) with order 10 * (x + y), so (3, 2) is at (0.5, -1.25)
 * with order 50.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class EditorTests : Play
{
    /// <summary>
    /// Starts scene index 2 with a click on the level's label ahead of the given lines, so the
    /// editor opens with that level loaded.
    /// </summary>
    private string Open(string label, params string[] lines) => Start(2, new[] { "click " + label }.Concat(lines).ToArray());

    /// <summary>
    /// Counts only the lines indented by two spaces that start a block entry; child lines such as
    /// HeroMarker or SelectedMark are indented by four and are not counted, so a square grid of
    /// side n gives n * n.
    /// </summary>
    private static int Blocks(string show) => Regex.Matches(show, @"\n  block \(").Count;

    [Fact]
    public void PickingALevelShowsItsGridAndTheHeroMarkerTurnedToItsFacing()
    {
        var list = Start(2, "show");
        Assert.Contains("[LevelButton(Clone)] \"01 - Gate\"", list);
        Assert.Contains("[LevelButton(Clone)] \"02 - Crypt\"", list);

        var show = Run("click 02 - Crypt", "show");
        Assert.Equal(16, Blocks(show));
        // The spawn's marker is a child line under its block, 0.5 above it; flipX stands for an E
        // facing, as the hero test below shows.
        Assert.Contains("block (0, 0) at (0, 0) order 0 floor stone2_fixed access access_SE item -\n    HeroMarker hero_marker at (0, 0.5) flipX\n", show);
        Assert.Contains("block (3, 2) at (0.5, -1.25) order 50 floor wood access access_none item lantern can-move", show);

        // Rewrites the first level as three slices of two blocks, a grid that is not square, with
        // the spawn at x 1, y 2; the checks then need all six blocks loaded without an exception
        // and the marker under block (1, 2).
        ReplaceFirstLevel("x='1' y='2'", "<slice><block /><block /></slice><slice><block /><block /></slice><slice><block /><block /></slice>");
        var tall = Run("click 01 - Gate", "show");
        Assert.DoesNotContain("Exception", tall);
        Assert.Equal(6, Blocks(tall));
        Assert.Matches(@"block \(1, 2\)[^\n]*\n    HeroMarker", tall);
    }

    [Fact]
    public void TapsSelectAndDeselectBlocks()
    {
        // Selecting one block scales it to 1.2, adds a SelectedMark child and raises its order by
        // 3 (10 to 13); the tile options then replace Save and the size panel.
        var selected = Open("01 - Gate", $"tap {At(1, 0)}", "show");
        Assert.Contains("block (1, 0) at (0.5, -0.25) order 13 floor stone2_fixed access access_SEW item - scale 1.2\n    SelectedMark(Clone)", selected);
        Assert.Contains("TileOptions", selected);
        Assert.DoesNotContain("[Save]", selected);
        Assert.DoesNotContain("SizePanel", selected);

        var again = Run($"tap {At(1, 0)}", "show");
        Assert.DoesNotContain("scale 1.2", again);
        Assert.Contains("[Save]", again);

        // With LeftControl held, taps toggle blocks in and out of the selection: (1, 0) is tapped
        // twice and drops out, which leaves (0, 1) and (2, 2) selected.
        var several = Run("down LeftControl", $"tap {At(1, 0)}", $"tap {At(0, 1)}", $"tap {At(2, 2)}", $"tap {At(1, 0)}", "up LeftControl", "show");
        Assert.Equal(2, Regex.Matches(several, "scale 1.2").Count);
        Assert.DoesNotContain("block (1, 0) at (0.5, -0.25) order 13", several);

        // Screen point 3, 3 hits no block, so the tap lands on the ClickCatcher, which clears the
        // selection.
        Assert.Contains("tapped ClickCatcher", Run("tap 3 3"));
        var cleared = Show();
        Assert.DoesNotContain("scale 1.2", cleared);
        Assert.DoesNotContain("TileOptions", cleared);
    }

    [Fact]
    public void TileOptionsEditEverySelectedBlock()
    {
        Assert.Contains("[CanMove] toggle on", Open("01 - Gate", "down LeftControl", $"tap {At(0, 1)}", "show"));
        // Adding the fixed block (1, 0) to the movable (0, 1) turns the toggle off for the mixed
        // selection.
        Assert.Contains("[CanMove] toggle off", Run($"tap {At(1, 0)}", "up LeftControl", "show"));

        // The floor, access and item choices reach both selected blocks, but the block that cannot
        // move shows stone2 as stone2_fixed until CanMove is set on it below.
        var edited = Run("click stone2", "click access_NE", "click key", "show");
        Assert.Contains("block (0, 1) at (-0.5, -0.25) order 13 floor stone2 access access_NE item key can-move", edited);
        Assert.Contains("block (1, 0) at (0.5, -0.25) order 13 floor stone2_fixed access access_NE item key scale", edited);

        var flags = Run("click CanMove", "click IsMissing", "show");
        // After these clicks both blocks can move, so (1, 0) now shows plain stone2, and IsMissing
        // draws both at alpha 0.3.
        Assert.Contains("block (1, 0) at (0.5, -0.25) order 13 floor stone2 access access_NE item key alpha 0.3 can-move", flags);
        Assert.Contains("block (0, 1) at (-0.5, -0.25) order 13 floor stone2 access access_NE item key alpha 0.3 can-move", flags);
        Assert.Contains("[IsMissing] toggle on", flags);
    }

    [Fact]
    public void HeroActivatorPlacesTurnsAndRemovesTheHeroSpawn()
    {
        var placed = Open("01 - Gate", $"tap {At(2, 2)}", "click Hero", "show");
        // A new spawn faces E by default, and its marker sits 0.5 above the block, over the
        // SelectedMark at 0.25.
        Assert.Contains("block (2, 2) at (0, -1) order 43 floor end_left access access_N item end scale 1.2\n    SelectedMark(Clone) selected_mark at (0, -0.75)\n    HeroMarker hero_marker at (0, -0.5) flipX\n", placed);
        var spawn = Find<EditorHeroManager>().HeroSpawn;
        Assert.Equal((2, 2, CardinalPoints.E), (spawn.x, spawn.y, spawn.facingDirection));

        // N gives flipX and flipY, while W gives neither flip.
        Assert.Contains("HeroMarker hero_marker at (0, -0.5) flipX flipY\n", Run("click N", "show"));
        Assert.Contains("HeroMarker hero_marker at (0, -0.5)\n", Run("click W", "show"));
        Assert.Equal(CardinalPoints.W, Find<EditorHeroManager>().HeroSpawn.facingDirection);

        // Clicking Hero on a cell that holds the spawn removes it.
        Assert.DoesNotContain("HeroMarker", Run("click Hero", "show"));
        Assert.Null(Find<EditorHeroManager>().HeroSpawn);
    }

    [Fact]
    public void EdgeButtonsResizeTheGridKeepingTilesAndSpawnTogether()
    {
        Open("01 - Gate");
        // Each tuple is the button, the expected side length and the expected spawn cell. From
        // side 3 each step changes both sides by one. AddNW moves the spawn from (0, 0) to (1, 1),
        // AddNE shifts only y, AddSE shifts neither and AddSW shifts only x. The removals undo
        // these in reverse, back to (0, 0) at side 3.
        var steps = new[] { ("AddNW", 4, 1, 1), ("AddNE", 5, 1, 2), ("AddSE", 6, 1, 2), ("AddSW", 7, 2, 2),
            ("RemoveSW", 6, 1, 2), ("RemoveSE", 5, 1, 2), ("RemoveNE", 4, 1, 1), ("RemoveNW", 3, 0, 0) };
        foreach (var (button, size, x, y) in steps)
        {
            Assert.Equal(size * size, Blocks(Run("click " + button, "show")));
            var spawn = Find<EditorHeroManager>().HeroSpawn;
            // The button name is part of each compared tuple, so a failure shows which step broke.
            Assert.Equal((button, x, y), (button, spawn.x, spawn.y));
            Assert.Equal((button, CardinalPoints.E), (button, BlockAt<EditorBlock>(x, y).Tile.Access));
            // Gate's end item stays two cells right and two down from the spawn, which shows that
            // the tiles shift together with it.
            Assert.Equal((button, Tile.ItemType.End), (button, BlockAt<EditorBlock>(x + 2, y + 2).Tile.Item));
        }
    }

    [Fact]
    public void SaveAndSaveAsShowTheSaverAnswer()
    {
        // Both buttons print the saver's refusal for this build; only the printed text is checked.
        Assert.Contains("Error: Can't save in this release", Open("01 - Gate", "click Save"));
        Assert.Contains("Error: Can't save in this release", Run("click SaveAs"));
    }
}
