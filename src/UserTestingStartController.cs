using UnityEngine;

public class UserTestingStartController : MenuController
{
    // Always use for Student learner, and if using the same version of the game
    public void StartGame()
    {
        // Picks the first learner type with a 50/50 chance, so study participants are split
        // between the two orders.
        BehaviorAttributes.firstBehavior = UnityEngine.Random.value <= 0.5 ? LearnerType.StationaryLearner : LearnerType.DynamicLearner; // The type of learner can be extracted from this
        BehaviorAttributes.nextBehavior = BehaviorAttributes.firstBehavior;
        GoTo("generated");
    }

    public override void Back()
    {
    }
}
