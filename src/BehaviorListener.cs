/// <summary>
/// Receives the BehaviorSet a learner picked for the enemy with the given id.
/// </summary>
public interface BehaviorListener
{
    void Notify(BehaviorSet behaviorSet, int id);
}
