/*
 * Drives the menu, settings and user-testing scenes by clicking controller methods. It checks the
 * scene that follows, the stored learner counters, the game's log and the links opened. Most
 * clicks have 12 frames run before or after them so the scene has settled. The last two tests load
 * the conversion map and generated scenes and read their console output through Play.Log.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheMainMenuOpensTheSettingsAndTheSettingsGoBack()
    {
        Play.Load("menu");
        // The click names a controller method, and the scene changes once frames run.
        Play.Do("frames 12", "click MainMenuController.GoToSettings", "frames 12");
        Assert.Equal("settings", Engine.SceneName);

        Play.Do("frames 12", "click SettingsController.Back", "frames 12");
        Assert.Equal("menu", Engine.SceneName);

        Play.Do("click MainMenuController.Back", "frames 1");
        // Back on the main menu requests a quit rather than loading a scene.
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void SettingsAreStoredShownWhenTheSettingsOpenAgainAndReachTheGame()
    {
        Play.Load("settings");
        Play.Do("frames 1");
        SettingsController settings = Object.FindObjectOfType<SettingsController>();
        Assert.Equal(Settings.defaultAAMode, settings.settingsAA.value);
        Assert.False(settings.settingsQuickCast.isOn);

        // Settings written here survive a reload of the settings scene, which shows them.
        Play.Do("set AntiAliasing 1", "set QuickCast 1");
        Engine.LoadScene("settings");
        Play.Do("frames 1");
        settings = Object.FindObjectOfType<SettingsController>();
        Assert.Equal(1, settings.settingsAA.value);
        Assert.True(settings.settingsQuickCast.isOn);
        // HDR was never set, so it stays off.
        Assert.False(settings.settingsHDR.isOn);

        // Quick cast: the EMP goes out as Ability2 is pressed.
        Engine.LoadScene("generated");
        // One frame after the press is enough for the EMP object to exist.
        Play.Do("frames 1", "hold Ability2", "frames 1");
        Assert.NotNull(Object.FindObjectOfType<AbilityEMPObject>());
    }

    [Fact]
    public void TheUserTestStartsWithALearnerAndTheSecondSessionPlaysTheOther()
    {
        Play.Load("userTestingStartScreen");
        Play.Do("frames 12", "click UserTestingStartController.StartGame");
        // Logging starts after the click, so it catches the line the loaded game prints.
        string log = Play.Log("frames 12");
        Assert.Equal("generated", Engine.SceneName);
        string first = BehaviorAttributes.firstBehavior;
        Assert.Contains(first, new[] { LearnerType.StationaryLearner, LearnerType.DynamicLearner });
        // The first session sets the next learner to the same one as the first.
        Assert.Equal(first, BehaviorAttributes.nextBehavior);
        Assert.Contains("This game uses " + first, log);

        Engine.LoadScene("userTestingIntermediateScreen");
        Play.Do("frames 12", "click UserTestingIntermediateController.StartGame");
        log = Play.Log("frames 12");
        // The intermediate screen switches to the opposite learner for the second session.
        Assert.Equal(LearnerType.GetOpposite(first), BehaviorAttributes.nextBehavior);
        Assert.Contains("This game uses " + LearnerType.GetOpposite(first), log);
    }

    [Fact]
    public void TheReplayScreenReplaysEitherLearnerAndOpensTheSurveyWithTheGameCounts()
    {
        Play.Load("userTestingReplayScreen", 5, LearnerType.DynamicLearner);
        // Five games in all, two of them played with the first learner.
        BehaviorAttributes.gameNumber = 5;
        BehaviorAttributes.firstGamesPlayed = 2;
        Play.Do("frames 12", "click UserTestingReplayController.OpenSurvey");
        // The link carries 2, the first learner's games, and 3, which is the five games less those
        // two.
        Assert.Equal("https://survey.example/forms/dynamic-first/viewform?entry.84875394=2&entry.1789506495=3", Engine.OpenedUrls[0]);

        Play.Do("click UserTestingReplayController.StartGame2", "frames 12");
        Assert.Equal("generated", Engine.SceneName);
        // StartGame2 plays the stationary learner, the one other than the dynamic learner set
        // first.
        Assert.Equal(LearnerType.StationaryLearner, BehaviorAttributes.nextBehavior);
    }

    [Fact]
    public void ClickingACubeOfTheConversionMapLogsItsScoresAndTheirAttributes()
    {
        Play.Load("conversionMap");
        // The cursor is placed and three frames run, then mouse0 goes down and up on separate
        // frames to make one click.
        string log = Play.Log("mouse 960 540", "frames 3", "hold mouse0", "frames 1", "release mouse0", "frames 1");
        Match selected = Regex.Match(log, @"Selected: Scores\((\d+), (\d+), (\d+)\), Attributes\(([^)]*)\)");
        Assert.True(selected.Success, log);
        int fitness = int.Parse(selected.Groups[1].Value);
        int spatial = int.Parse(selected.Groups[2].Value);
        int urgency = int.Parse(selected.Groups[3].Value);
        // Attributes take the spatial score inverted against 10, then urgency, then fitness:
        // scores (4, 3, 6) must log what new Attributes(7, 6, 4) prints.
        Assert.Equal(new Attributes(10 - spatial, urgency, fitness).ToString(), selected.Groups[4].Value);
    }

    [Fact]
    public void TheGeneratedScenePlaysWithoutErrorsAndItsEnemiesSetOut()
    {
        Play.Load("generated", 7);
        // The first frame is logged on its own so the first enemy's spawn position can be read
        // between the two logs.
        string log = Play.Log("frames 1");
        Vector3 spawn = Utils.Enemies()[0].transform.position;
        log += Play.Log("frames 300");
        Assert.DoesNotContain("Error", log);
        // All three enemies are still present after 300 frames.
        Assert.Equal(3, Utils.Enemies().Length);
        Assert.NotEqual(spawn, Utils.Enemies()[0].transform.position);
        Assert.NotEmpty(GUI.DrawCalls);
    }
}
