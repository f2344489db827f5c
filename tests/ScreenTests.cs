/*
 * Walks the menu screens by loading scenes and pressing named buttons through Table.Do, then
 * checks the active scene, widget state, PlayerPrefs and GlobalSettings. Timed screens are
 * measured in the game seconds that Table.Frames advances. The settings tests start from NewGame,
 * which saves NewRound and back 0.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests
{
    [Fact]
    public void SplashShowsStartAfterFourSeconds()
    {
        Table.Load("Splash");
        // Nothing changes about 3.94 s in (0.04 s of Load plus 3.9), and by about 4.14 s the Start
        // screen is shown.
        Table.Frames(3.9f);
        Assert.Equal("Splash", Table.Scene);
        Table.Frames(0.2f);
        Assert.Equal("Start", Table.Scene);
    }

    [Fact]
    public void TenSecondsAfterTheStartScreenOpensOneAdIsShownAndLogged()
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        GlobalSettings.bShownAdd = false;
        Table.Load("Start");
        Text log = Table.Find<Text>("DebugLog");
        // The ad must not appear within 9.9 s, and by 14.9 s it must have appeared exactly once,
        // with one console line.
        Table.Frames(9.9f);
        Assert.Equal("", output.ToString());
        Table.Frames(5);
        // The console is restored before the asserts, so a failing assert does not leave it
        // redirected for later tests.
        Console.SetOut(console);
        Assert.Equal("Add showing,", log.text);
        Assert.Single(output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries));
    }

    [Theory]
    [InlineData("Settings", "Settings")]
    [InlineData("Colours", "ColorSettings")]
    [InlineData("Help", "Help")]
    [InlineData("NewGame", "GamePlay")]
    public void StartScreenPlaysMusicAndOpensEachScreen(string button, string scene)
    {
        GlobalSettings.state = new GameState();
        Table.Load("Start");
        Assert.True(Table.Find<AudioSource>("TitleMusic").isPlaying);
        Table.Do(button);
        Assert.Equal(scene, Table.Scene);
        // state is set beforehand so that only NewGame, which must clear it, leaves it null.
        Assert.Equal(button == "NewGame", GlobalSettings.state == null);
    }

    [Fact]
    public void ContinueKeepsTheTableAndExitEndsTheProgram()
    {
        Table.NewGame();
        Table.Do("Menu");
        GameState kept = GlobalSettings.state;
        // Menu keeps the running game's state with all 52 cards, and Continue must reuse that same
        // object.
        Assert.Equal(52, kept.AllCards.Count);
        Table.Do("Continue");
        Assert.Equal("GamePlay", Table.Scene);
        Assert.Same(kept, GlobalSettings.state);
        Table.Load("Start");
        Table.Do("Exit");
        Assert.True(Application.IsQuitRequested);
    }

    static void AssertMateToggles(bool newRound)
    {
        // Exactly one of the two mate toggles must be on: NewRound when newRound is true,
        // CompleteRound otherwise.
        Assert.Equal(newRound, Table.Find<Toggle>("NewRound").isOn);
        Assert.Equal(!newRound, Table.Find<Toggle>("CompleteRound").isOn);
    }

    [Fact]
    public void GameSettingsSaveKeepsTheMateRuleCancelAndDefaultDoNot()
    {
        Table.NewGame();
        Table.Load("Start");
        Table.Do("Settings");
        AssertMateToggles(true);
        // Cancel drops the toggled CompleteRound, and Default selects CompleteRound only until
        // Cancel; only Save keeps it, stored as OnMate 1 in PlayerPrefs.
        Table.Do("toggle CompleteRound");
        Table.Do("Cancel");
        Assert.Equal("Start", Table.Scene);
        Table.Do("Settings");
        AssertMateToggles(true);
        Table.Do("Default");
        AssertMateToggles(false);
        Table.Do("Cancel");
        Table.Do("Settings");
        AssertMateToggles(true);
        Table.Do("toggle CompleteRound");
        Table.Do("Save");
        Assert.Equal("Start", Table.Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("OnMate", 0));
        Table.Do("Settings");
        AssertMateToggles(false);
    }

    [Fact]
    public void ColourSettingsPreviewTheToggledBackAndTheNextGameUsesTheSavedOne()
    {
        Table.NewGame();
        Table.Load("Start");
        Table.Do("Colours");
        Image preview = Table.Find<Image>("Preview");
        Assert.Equal("Cardbg_0", preview.sprite.name);
        Table.Do("toggle Back2");
        Assert.Equal("Cardbg_2", preview.sprite.name);
        Table.Do("Cancel");
        Assert.Equal("Start", Table.Scene);
        Table.Do("Colours");
        Assert.Equal("Cardbg_0", Table.Find<Image>("Preview").sprite.name);
        Table.Do("toggle Back1");
        Table.Do("Save");
        Assert.Equal("Start", Table.Scene);
        Table.Do("NewGame");
        // Only cards with a fullname are checked, and each must show the saved back, Cardbg_1.
        Assert.All(UnityEngine.Object.FindObjectsOfType<Card>().Where(card => card.fullname != null),
            card => Assert.Equal("Cardbg_1", card.FrontObj.GetComponent<SpriteRenderer>().sprite.name));
    }

    [Fact]
    public void HelpShowsTheRulesAndBackReturns()
    {
        Table.Load("Start");
        Table.Do("Help");
        Assert.Contains("I1", Table.Find<Text>("Rules").text);
        Table.Do("Back");
        Assert.Equal("Start", Table.Scene);
    }
}
