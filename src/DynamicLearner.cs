using UnityEngine;

/// <summary>
/// Scores each enemy's fitness, the team's spatial awareness and the urgency of the game, looks the
/// scores up in the ConversionMap and picks the enabled set whose Attributes lie nearest. It picks
/// again on respawn and on every timeout.
/// </summary>
public class DynamicLearner : Learner {

    public DynamicLearner(BehaviorListener listener) : base(listener) { }

    public override BehaviorSet InitializeBehavior(int id, EnemyState state) {
        states[id] = state;
        return MakeSet(id, Choose(id));
    }

    public override BehaviorSet InitializeBehavior(int id) {
        // A respawn comes before this frame's refresh, so the metrics would still read the enemy dead.
        SingletonBehavior<MetricTracker>.Instance.UpdateMetrics();
        return MakeSet(id, Choose(id));
    }

    public override void Timeout() {
        if (gameOver) {
            return;
        }
        for (int id = 0; id < states.Length; id++) {
            if (states[id] == null) {
                continue;
            }
            System.Type setType = Choose(id);
            if (setType != sets[id].GetType()) {
                listener.Notify(MakeSet(id, setType), id);
            }
        }
    }

    private System.Type Choose(int id) {
        int fitness = Score(new FitnessCalculator(id));
        int spatial = Score(new SpatialAwarenessCalculator());
        int urgency = Score(new UrgencyCalculator());
        Vector3 wanted = SingletonBehavior<ConversionMap>.Instance.Map[fitness, spatial, urgency].GetVector3();

        System.Type nearest = null;
        float nearestDistance = float.MaxValue;
        foreach (System.Type setType in SetTypes()) {
            float distance = Vector3.Distance(wanted, AttributesOf(setType).GetVector3());
            if (distance < nearestDistance) {
                nearestDistance = distance;
                nearest = setType;
            }
        }
        Debug.Log("Enemy " + id + ": fitness " + fitness + ", spatial " + spatial + ", urgency " + urgency + " -> " + nearest.Name);
        return nearest;
    }

    private static int Score(ScoreCalculator calculator) {
        return Mathf.Clamp(Mathf.RoundToInt(calculator.Calculate()), 0, 10);
    }
}
