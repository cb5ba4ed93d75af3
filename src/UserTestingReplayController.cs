/*
 * Replay screen for user testing: reloads the generated scene with the first learner behavior or
 * its opposite, opens a survey form carrying game counts, or quits.
 */
using UnityEngine;

public class UserTestingReplayController : MenuController
{
    public void StartGame1()
    {
        // Replays with the same behavior as the first session.
        BehaviorAttributes.nextBehavior = BehaviorAttributes.firstBehavior;
        GoTo("generated");
    }

    public void StartGame2()
    {
        BehaviorAttributes.nextBehavior = LearnerType.GetOpposite(BehaviorAttributes.firstBehavior);
        GoTo("generated");
    }

    // Use this if the user played with both versions
    public void OpenSurvey()
    {
        string url;
        int firstGames = BehaviorAttributes.firstGamesPlayed;
        // Games after the switch are the total minus those with the first behavior; e.g.
        // gameNumber 5 and firstGamesPlayed 3 give 2.
        int secondGames = BehaviorAttributes.gameNumber - BehaviorAttributes.firstGamesPlayed;
        // The form depends on which behavior came first; both receive the two game counts as query
        // parameters.
        if (BehaviorAttributes.firstBehavior == LearnerType.StationaryLearner)
        {
            url = "https://survey.example/forms/stationary-first/viewform?entry.84875394=" + firstGames + "&entry.1789506495=" + secondGames;
        } else
        {
            url = "https://survey.example/forms/dynamic-first/viewform?entry.84875394=" + firstGames + "&entry.1789506495=" + secondGames;
        }
        Application.OpenURL(url);
    }

    /// <summary>
    /// Back does nothing on this screen.
    /// </summary>
    public override void Back()
    {
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
