using UnityEngine;

public class UserTestingIntermediateController : MenuController
{
    // Always use for Student learner, and if using the same version of the game
    public void StartGame()
    {
        // The second session uses the learner type not chosen in the first session.
        BehaviorAttributes.nextBehavior = LearnerType.GetOpposite(BehaviorAttributes.firstBehavior);
        GoTo("generated");
    }

    public override void Back()
    {
    }
}
