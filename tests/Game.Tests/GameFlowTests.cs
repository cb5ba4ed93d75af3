/*
 * Plays the generated level and checks the core-capture flow. Holding Interact on a core fills its
 * ring and captures it, and releasing resets the progress. Holding every core wins, running out of
 * time ends the game and leads to the replay screen, and Cancel pauses the clock. Each test loads
 * a fresh scene through Play, advances it with frame commands and then reads state from the map,
 * game controller and core UI singletons, so each assertion holds only after enough frames have
 * run.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameFlowTests
{
    /// <summary>
    /// Fetches the capture component of the map objective at the given index, so it needs the map
    /// built by at least one frame.
    /// </summary>
    static GameObjective Core(int index)
    {
        return SingletonBehavior<Map>.Instance.Objectives[index].GetComponent<GameObjective>();
    }

    [Fact]
    public void HoldingInteractOnACoreCapturesItAndReleasingLosesTheProgress()
    {
        PlayerBase player = Play.Game(5, null, Play.NoEnemies);
        GameObjective core = Core(0);
        InteractionRing ring = core.GetComponent<InteractionObject>().ring;
        player.transform.position = core.transform.position;
        // Two frames let the player's new position take effect before Interact is held. After 50
        // held frames the fill is past a fifth, but the core is not yet taken.
        Play.Do("frames 2", "hold Interact", "frames 50");
        Assert.True(ring.progressImage.fillAmount > 0.2f);

        Play.Do("release Interact", "frames 2");
        // Releasing drops the progress back to 0 and leaves the core neutral, so a capture needs
        // one unbroken hold.
        Assert.Equal(0f, ring.progressImage.fillAmount);
        Assert.Equal(UnitType.Neutral, core.Owner);

        // 160 frames of a fresh hold finish the capture from zero.
        Play.Do("hold Interact", "frames 160");
        Assert.Equal(UnitType.Player, core.Owner);
        // The core's image flashes through its alpha; the colour says the owner.
        Color state = SingletonBehavior<CoreUI>.Instance.coreStates[core.Index].color;
        state.a = 1;
        Assert.Equal(Utils.UnitColor(UnitType.Player), state);
        Assert.Equal("You captured a core!", Object.FindObjectOfType<MessageDisplay>().textBox.text);
        Assert.Equal(Utils.UnitColor(UnitType.Player), core.MinimapTint());
    }

    [Fact]
    public void ACoreRingThatIsAlwaysShownShowsTheCaptureProgress()
    {
        Play.Load("generated", 5);
        CoreCaptureLogic logic = (CoreCaptureLogic)SingletonBehavior<GameController>.Instance.logic;
        // The flag is set on the prefab after loading but before the first frame runs, so cores
        // created from it carry the flag.
        logic.corePrefab.GetComponent<InteractionObject>().alwaysShow = true;
        Play.Do("frames 1");
        GameObjective core = Core(0);
        Utils.Player().transform.position = core.transform.position;
        Play.Do("frames 2", "hold Interact", "frames 50");
        Image progress = core.GetComponent<InteractionObject>().ring.progressImage;
        // The image must be both enabled and filling, so an always-shown ring still reports
        // progress.
        Assert.True(progress.enabled && progress.fillAmount > 0.2f);
    }

    [Fact]
    public void TheGameEndsWhenTimeRunsOutCountsTheGameStopsPickingAndOpensTheReplayScreen()
    {
        // It ends at 29 s (frame 1450), before the learner's timeout at 30 s.
        Play.Load("generated", 5, LearnerType.DynamicLearner);
        // 1460 frames run ten frames past the end of the game.
        SingletonBehavior<GameController>.Instance.logic.gameLength = 29;
        Play.Do("frames 1460");
        Assert.True(SingletonBehavior<GameController>.Instance.GameOver);
        // The one finished game, played with the learner that was also set first, counts toward
        // both totals.
        Assert.Equal(1, BehaviorAttributes.gameNumber);
        Assert.Equal(1, BehaviorAttributes.firstGamesPlayed);
        Assert.StartsWith("Time's up!", Object.FindObjectOfType<MessageDisplay>().textBox.text);
        // Once the game is over, the next 50 frames print no fitness output.
        Assert.DoesNotContain("fitness", Play.Log("frames 50"));

        // These frames bring the total to 170 frames after the end (10 + 50 + 110), which is
        // enough to load the replay screen.
        Play.Do("frames 110");
        Assert.Equal("userTestingReplayScreen", Engine.SceneName);
    }

    [Fact]
    public void HoldingEveryCoreWinsTheGameAndOnlyTheFirstLearnersGamesCountAsFirst()
    {
        PlayerBase player = Play.Game(5, LearnerType.StationaryLearner, Play.NoEnemies);
        // The next learner now differs from the first, so the finished game raises gameNumber but
        // not firstGamesPlayed, as the asserts below show.
        BehaviorAttributes.nextBehavior = LearnerType.DynamicLearner;
        foreach (GameObject core in SingletonBehavior<Map>.Instance.Objectives)
        {
            // Starting each interaction directly captures every core at once, without moving the
            // player to each one.
            core.GetComponent<InteractionObject>().StartInteraction(player);
        }
        Play.Do("frames 160");
        CoreCaptureLogic logic = (CoreCaptureLogic)SingletonBehavior<GameController>.Instance.logic;
        Assert.Equal(logic.coreCount, logic.PlayerCoreCount);
        Assert.Equal(UnitType.Player, logic.WinningTeam);
        Assert.True(SingletonBehavior<GameController>.Instance.GameOver);
        Assert.Equal("You win!", Object.FindObjectOfType<MessageDisplay>().textBox.text);
        Assert.Equal(1, BehaviorAttributes.gameNumber);
        Assert.Equal(0, BehaviorAttributes.firstGamesPlayed);
    }

    [Fact]
    public void CancelPausesTheGameAndResumeRestartsIt()
    {
        Play.Game(5, null, Play.NoEnemies);
        GameController controller = SingletonBehavior<GameController>.Instance;
        // Cancel is pressed and released on separate frames, which makes one full press.
        Play.Do("hold Cancel", "frames 1", "release Cancel", "frames 1");
        float timer = controller.GameTimer;
        Assert.Equal(0f, Time.timeScale);
        Assert.True(controller.pauseDisplay.activeSelf);

        Play.Do("frames 20");
        // With the time scale at 0, the timer keeps its value through 20 frames.
        Assert.Equal(timer, controller.GameTimer);

        Play.Do("click PauseDisplayController.Resume", "frames 20");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(controller.pauseDisplay.activeSelf);
        // The timer counts down, so after resuming it is below the paused value.
        Assert.True(controller.GameTimer < timer);
    }
}
