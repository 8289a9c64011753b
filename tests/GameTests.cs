/*
 * Plays the game scene through scripted input from the Play base: clicks, drags between cell
 * positions, keys and stick pushes held for a time, and waits in seconds. The checks use the show
 * dump, HeroCell, the sound lines that Run prints and objects found in the scene. StartLevel goes
 * main menu, Play, level; StartLevelFrom first swaps the first level's spawn and layer. Each Run
 * continues from the state the earlier calls left, and PlayerLoop is called directly where input
 * must be held across single frames.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class GameTests : Play
{
    private string StartLevel(string label, params string[] lines) => Start(0, new[] { "click Play", "click " + label }.Concat(lines).ToArray());

    /// <summary>
    /// The level is rewritten after Play opens the list and before 01 - Gate is clicked, so the
    /// click loads the rewritten level.
    /// </summary>
    private string StartLevelFrom(string layer, string spawn, params string[] lines)
    {
        Start(0, "click Play");
        ReplaceFirstLevel(spawn, layer);
        return Run(new[] { "click 01 - Gate" }.Concat(lines).ToArray());
    }

    /// <summary>
    /// Gate's movable block at (0, 1) keeps its stone1 floor when slid into the empty (1, 1),
    /// taking that cell's position (0, -0.5) and order 20.
    /// </summary>
    private const string Slid = "block (1, 1) at (0, -0.5) order 20 floor stone1";
    private const string Unslid = "block (0, 1) at (-0.5, -0.25) order 10 floor stone1";

    [Fact]
    public void LevelLoadShowsTitleHintSpawnFacingAndADisabledCancel()
    {
        var show = StartLevel("02 - Crypt", "show");
        Assert.Contains("LevelTitle: \"Crypt\"", show);
        Assert.Contains("Hint2", show);
        Assert.DoesNotContain("Hint1", show);
        Assert.Contains("hero facing E", show);
        Assert.Contains("[Cancel] (not interactable)", show);
        Assert.Equal(Vector2Int.zero, HeroCell);
    }

    [Fact]
    public void DraggingAMovableBlockSlidesItIntoTheEmptySlot()
    {
        StartLevel("01 - Gate");
        // A drag that starts on no block prints dragged nothing.
        Assert.Contains("dragged nothing", Run("drag 5 5 6 6"));
        // This drag ends at (-0.35, -0.325), only part of the way toward the empty (1, 1) at (0,
        // -0.5), and the block stays where it was.
        Run($"drag {At(0, 1)} -0.35 -0.325");
        Assert.Contains(Unslid, Show());
        // Block (2, 1) cannot move, so dragging it onto the empty cell changes nothing.
        Run($"drag {At(2, 1)} {At(1, 1)}");
        Assert.Contains("block (2, 1) at (0.5, -0.75) order 30 floor stone2_fixed access access_SW item door_v", Show());

        // The hero does not walk while the block slides.
        PlayerLoop.SetKey(KeyCode.RightArrow, true);
        // A 0.3 second drag from block (0, 1)'s position to the empty cell (1, 1) while RightArrow
        // is held.
        PlayerLoop.Drag(new Vector2(-0.5f, -0.25f), new Vector2(0, -0.5f), 0.3f);
        Assert.False(Find<HeroBehaviour>().IsMoving);
        PlayerLoop.SetKey(KeyCode.RightArrow, false);

        var show = Show();
        Assert.Contains(Slid + " access access_NE item - movable", show);
        // The vacated cell shows as floor_empty with no access, drawn at alpha 0.2.
        Assert.Contains("block (0, 1) at (-0.5, -0.25) order 10 floor floor_empty access access_none item - alpha 0.2", show);
        Assert.Contains("Sound: blockSlideSound", show);
    }

    [Fact]
    public void CancelUndoesTheSlideAndARestartDisablesIt()
    {
        StartLevel("01 - Gate", $"drag {At(0, 1)} {At(1, 1)}");
        Assert.Contains("[Cancel]\n", Show());
        var undone = Run("click Cancel", "show");
        Assert.Contains(Unslid, undone);
        Assert.Contains("[Cancel] (not interactable)", undone);

        // A restart from the settings menu puts the block back and leaves Cancel disabled, as at a
        // fresh load.
        Run($"drag {At(0, 1)} {At(1, 1)}", "click Settings", "click Restart");
        var restarted = Show();
        Assert.Contains(Unslid, restarted);
        Assert.Contains("[Cancel] (not interactable)", restarted);
    }

    [Fact]
    public void HeroWalksByKeysAndJoystickOnlyBetweenFacingAccesses()
    {
        // DownArrow turns the hero to S, but it stays at (0, 0); D then walks it to (1, 0).
        StartLevel("01 - Gate", "key DownArrow 0.2", "wait 1");
        Assert.Equal((Vector2Int.zero, CardinalPoints.S), (HeroCell, Find<HeroBehaviour>().FacingDirection));
        Run("key D 0.2", "wait 1");
        Assert.Equal(new Vector2Int(1, 0), HeroCell);
        // The up-left push (-1, 1) acts as W and leads back to (0, 0); the down-right push (1, -1)
        // acts like D and leads to (1, 0).
        Run("stick -1 1 0.2", "wait 1");
        Assert.Equal((Vector2Int.zero, CardinalPoints.W), (HeroCell, Find<HeroBehaviour>().FacingDirection));
        Run("stick 1 -1 0.2", "wait 1");
        Assert.Equal(new Vector2Int(1, 0), HeroCell);
    }

    [Fact]
    public void KeyIsSpentOnTheDoorAndTheEndLoadsTheNextLevel()
    {
        // After the slide the hero stops at (1, 1) and is not yet on the door_v block at (2, 1);
        // it reaches (2, 1) only after carrying the key, with doorKeySound.
        StartLevel("01 - Gate", $"drag {At(0, 1)} {At(1, 1)}", "key D 0.2", "wait 1", "key S 0.2", "wait 1", "key D 0.2", "wait 1");
        Assert.Equal(new Vector2Int(1, 1), HeroCell);

        Assert.Contains("Sound: keyGrabSound", Run("key W 0.2", "wait 1", "key D 0.2", "wait 1"));
        Assert.Contains("Inventory image ui_key", Show());
        var opened = Run("key A 0.2", "wait 1", "key S 0.2", "wait 1", "key D 0.2", "wait 1");
        Assert.Contains("Sound: doorKeySound", opened);
        Assert.Equal(new Vector2Int(2, 1), HeroCell);
        // Opening the door uses up the key, so the inventory line disappears.
        Assert.DoesNotContain("Inventory", Show());

        // Stepping on the end plays endLevelSound and loads the next level in the list, Crypt,
        // with the hero back on its spawn.
        Assert.Contains("Sound: endLevelSound", Run("key S 0.2", "wait 1"));
        var next = Show();
        Assert.Contains("LevelTitle: \"Crypt\"", next);
        Assert.Contains("block (1, 0) at (0.5, -0.25) order 10 floor stone2_fixed access access_EW item spider", next);
        Assert.Equal(Vector2Int.zero, HeroCell);
    }

    [Fact]
    public void SpiderWithoutSwordOrGhostKillsTheHeroAndTheLevelRestarts()
    {
        // Walking right into the spider at (1, 0) without the sword starts die_front within 0.4 s.
        StartLevel("02 - Crypt", "key RightArrow 0.2", "wait 0.4");
        var hero = Find<HeroBehaviour>();
        Assert.Contains("animation die_front", Show());
        Run("wait 1");
        // Unity's overloaded equality makes a destroyed component compare equal to null; the level
        // has restarted with the hero on its spawn.
        Assert.True(hero == null);
        Assert.Equal(Vector2Int.zero, HeroCell);

        // This route reaches the ghost at (2, 1). Another second later the level has restarted,
        // the ghost item is still there and the hero is back at (0, 0).
        Run("key S 0.2", "wait 1", "key W 0.2", "wait 1", "key D 0.2", "wait 1", "key D 0.2", "wait 1", "key S 0.2", "wait 0.4");
        Assert.Equal(new Vector2Int(2, 1), HeroCell);
        Assert.Contains("block (2, 1) at (0.5, -0.75) order 30 floor stone1 access access_NS item ghost", Run("wait 1", "show"));
        Assert.Equal(Vector2Int.zero, HeroCell);
    }

    [Fact]
    public void SwordLanternAndTeleportLeadToTheEndThenBackToTheMainMenu()
    {
        var sword = StartLevel("02 - Crypt", "key S 0.2", "wait 1");
        // Picking up the sword also plays keyGrabSound.
        Assert.Contains("Sound: keyGrabSound", sword);
        Assert.Contains("Inventory image ui_sword", Show());
        var spider = Run("key W 0.2", "wait 1", "key D 0.2", "wait 1", "show");
        Assert.Contains("Sound: swordSound", spider);
        // With the sword the spider is killed and its item is cleared from (1, 0).
        Assert.Contains("block (1, 0) at (0.5, -0.25) order 10 floor stone2_fixed access access_EW item -", spider);

        // Sliding the lantern block from (3, 2) into (3, 1) puts it beside the ghost at (2, 1):
        // flameSound plays and the ghost item is gone, so the hero can then step onto (2, 1).
        var ghost = Run("key D 0.2", "wait 1", $"drag {At(3, 2)} {At(3, 1)}", "show");
        Assert.Contains("Sound: flameSound", ghost);
        Assert.Contains("block (2, 1) at (0.5, -0.75) order 30 floor stone1 access access_NS item -", ghost);
        Run("key S 0.2", "wait 1");
        Assert.Equal(new Vector2Int(2, 1), HeroCell);

        PlayerLoop.SetKey(KeyCode.S, true);
        bool bullet = false;
        // Holds S and checks the scene roots after each of 60 frames, so the TeleportBullet(Clone)
        // is caught on any frame in which it exists.
        for (int i = 0; i < 60; i++, PlayerLoop.Frame())
            bullet |= PlayerLoop.Roots.Any(r => r.name == "TeleportBullet(Clone)");
        PlayerLoop.SetKey(KeyCode.S, false);
        Assert.True(bullet);
        Assert.Equal(new Vector2Int(0, 3), HeroCell);

        var end = Run("key D 0.2", "wait 1");
        Assert.Contains("Sound: teleportSound", end);
        Assert.Contains("Sound: endLevelSound", end);
        // The end of Crypt returns to the main menu, scene 0, and does not load another level.
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Contains("[Play]", Show());
    }

    [Fact]
    public void AGridWithMoreRowsThanColumnsLoadsWholeKeepsItsSpawnAndSlides()
    {
        // Each slice is a row (y) and each block in it a column (x), so this is a 2-wide, 3-tall
        // grid. The stone1 block at (1, 0) slides into the missing (0, 0), and the spawn stays at
        // (1, 2).
        var played = StartLevelFrom("<slice><block isMissing='true' canMove='true' /><block canMove='true' floor='Stone1' /></slice>" +
            "<slice><block /><block /></slice><slice><block /><block /></slice>", "x='1' y='2'", $"drag {At(1, 0)} {At(0, 0)}");
        Assert.DoesNotContain("Exception", played);
        Assert.Equal(new Vector2Int(1, 2), HeroCell);
        Assert.Contains("block (0, 0) at (0, 0) order 0 floor stone1", Show());
    }

    [Fact]
    public void AGhostSlidBetweenTwoLanternsIsKilledOnce()
    {
        // The ghost at (2, 1) slides into the empty (1, 1), which lies next to both lanterns, at
        // (1, 0) and (0, 1).
        var slid = StartLevelFrom("<slice><block /><block canMove='true' item='Lantern' /><block /></slice>" +
            "<slice><block canMove='true' item='Lantern' /><block isMissing='true' canMove='true' /><block canMove='true' item='Ghost' /></slice>",
            "x='0' y='0'", $"drag {At(2, 1)} {At(1, 1)}");
        // Only one flameSound: the ghost is killed once even though two lanterns touch it.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(slid, "flameSound"));
        Assert.Contains("block (1, 1) at (0, -0.5) order 20 floor stone2 access access_none item - movable", Show());
    }

    [Fact]
    public void PauseStopsTheHeroAndItsMenuResumesRestartsAndLeaves()
    {
        // While the pause menu is open, the D key does not move the hero.
        StartLevel("01 - Gate", "click Settings", "key D 0.2", "wait 1");
        Assert.Equal(Vector2Int.zero, HeroCell);
        Run("click Resume", "key D 0.2", "wait 1");
        Assert.Equal(new Vector2Int(1, 0), HeroCell);

        Run("click Settings", "click Options", "set MusicVolume 0.5", "set EffectsVolume 0.3");
        var audio = Find<AudioManagerGame>();
        // The music slider's 0.5 arrives as Volume 0.4, while the effects value passes through as
        // 0.3.
        Assert.Equal((0.4f, 0.3f), (audio.Volume, audio.EffectsVolume));
        Assert.Contains("[Resume]", Run("click Back", "show"));
        Run("click Restart");
        Assert.Equal(Vector2Int.zero, HeroCell);
        Assert.DoesNotContain("PauseMenu", Show());

        Run("click Settings", "click MainMenu");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);

        // No on the quit prompt returns to the pause menu; Yes requests the program's end.
        Run("click Play", "click 01 - Gate", "click Settings", "click Quit", "click No");
        Assert.Contains("[Resume]", Show());
        Run("click Quit", "click Yes");
        Assert.True(PlayerLoop.QuitRequested);
    }

    [Fact]
    public void LanternAndEndLightsPulse()
    {
        StartLevel("02 - Crypt");
        var lights = new[] { BlockAt<GameBlock>(3, 2), BlockAt<GameBlock>(1, 3) }
            .Select(b => b.transform.GetChild(1).GetChild(0).GetComponent<Light2D>()).ToArray();
        var before = lights.Select(l => l.intensity).ToArray();
        Run("wait 1");
        // After one second each light is at least 0.2 brighter than at the start and at most 0.75;
        // three seconds later each is between 0 and 0.55.
        Assert.All(lights.Zip(before), p => Assert.InRange(p.First.intensity, p.Second + 0.2f, 0.75f));
        Run("wait 3");
        Assert.All(lights, l => Assert.InRange(l.intensity, 0f, 0.55f));
    }
}
