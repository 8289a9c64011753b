/*
 * Checks the main menu, scene 0, through the Play runner. Play lists the level buttons, and one of
 * them switches to scene 1 with that level. The settings sliders reach AudioManager, while
 * Credits, Back and Quit switch panels or end the run.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void PlayListsTheLevelFilesAndALevelButtonLoadsTheGameOnIt()
    {
        Assert.Contains("[Play]", Start(0, "show"));
        var list = Run("click Play", "show");
        Assert.Contains("[LevelButton(Clone)] \"01 - Gate\"", list);
        Assert.Contains("[LevelButton(Clone)] \"02 - Crypt\"", list);
        Assert.DoesNotContain("[Play]", list);

        var game = Run("click 01 - Gate", "show");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Contains("LevelTitle: \"Gate\"", game);
        // Unselected in the game, (2, 2) has order 10 * (2 + 2) = 40.
        Assert.Contains("block (2, 2) at (0, -1) order 40 floor end_left access access_N item end", game);
        Assert.Equal(Vector2Int.zero, HeroCell);
    }

    [Fact]
    public void SettingsSlidersReachTheAudioManagerAndBackClosesThem()
    {
        Assert.Contains("[MusicVolume] slider 1", Start(0, "click Settings", "show"));
        Run("set MusicVolume 0.5", "set EffectsVolume 0.25");
        var audio = Find<AudioManager>();
        // The music slider's 0.5 arrives as 0.4, while the effects value is kept as is; both are
        // compared to three decimals.
        Assert.Equal(0.4f, audio.Volume, 3);
        Assert.Equal(0.25f, audio.EffectsVolume, 3);
        // Back plays its ButtonSound at the newly set effects volume of 0.25.
        Assert.Contains("Sound: ButtonSound (volume 0.25)", Run("click Back"));
        var menu = Show();
        Assert.DoesNotContain("SettingsPanel", menu);
        Assert.Contains("[Play]", menu);
    }

    [Fact]
    public void CreditsOpenAndGoBackToTheMenu()
    {
        var credits = Start(0, "click Credits", "show");
        Assert.Contains("CreditsText", credits);
        Assert.DoesNotContain("[Play]", credits);
        Assert.Contains("[Play]", Run("click Back", "show"));
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        Start(0, "click Quit");
        Assert.True(PlayerLoop.QuitRequested);
    }
}
