/// <summary>
/// Picks which value a MetricSource's GetMetric reports for the given unit id.
/// </summary>
public enum MetricType
{
    Map,
    PlayerHealth,
    EnemyHealth,
    MapExplored,
    ObjectivesKnown,
    PlayerLocation,
    EnemyObjectives,
    PlayerObjectives,
    TimeRemaining
}
