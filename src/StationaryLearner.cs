using UnityEngine;

/// <summary>
/// Gives each enemy a random enabled set type, which it keeps for the whole game.
/// </summary>
public class StationaryLearner : Learner {

    System.Type[] chosen;

    public StationaryLearner(BehaviorListener listener) : base(listener) {
        chosen = new System.Type[sets.Length];
    }

    public override BehaviorSet InitializeBehavior(int id, EnemyState state) {
        states[id] = state;
        chosen[id] = Utils.ArrayRandom(SetTypes());
        Debug.Log("Enemy " + id + " plays " + chosen[id].Name);
        return MakeSet(id, chosen[id]);
    }

    public override BehaviorSet InitializeBehavior(int id) {
        return MakeSet(id, chosen[id]);
    }
}
