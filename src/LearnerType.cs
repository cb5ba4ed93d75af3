/// <summary>
/// Learner type names, as BehaviorController looks them up with Type.GetType.
/// </summary>
public static class LearnerType {

    public const string StationaryLearner = "StationaryLearner", DynamicLearner = "DynamicLearner";

    public static string GetOpposite(string learnerType) {
        return learnerType == StationaryLearner ? DynamicLearner : StationaryLearner;
    }
}
