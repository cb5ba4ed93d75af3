/// <summary>
/// Anything that can report the current value of a metric to the MetricTracker.
/// </summary>
public interface MetricSource
{
    float GetMetric(MetricType type, int unitId);
}
