/*
 * Computes a 0 to 10 spatial awareness score from percentage averages of player location, map
 * explored and objectives known.
 */
using UnityEngine;

public class SpatialAwarenessCalculator : ScoreCalculator
{
	private const float max = 10;
	private const float min = 0;

	public SpatialAwarenessCalculator()
		: base(new MetricType[]
		{
			MetricType.MapExplored,
			MetricType.ObjectivesKnown,
			MetricType.PlayerLocation
		}) { }

	public static float Max
	{
		get { return max; }
	}

	public static float Min
	{
		get { return min; }
	}

	public override float Calculate()
	{
		metricStore.SnapshotPercentage();

		float playerLoc         = metricStore.GetMetric(MetricType.PlayerLocation);
		float explored          = metricStore.GetMetric(MetricType.MapExplored);
		float knownObjectives   = metricStore.GetMetric(MetricType.ObjectivesKnown);

		// Only the larger of exploration and known objectives counts, weighted 0.9 against 0.1 for
		// location; e.g. 0.5, 0.4 and 0.7 give 10 * (0.05 + 0.63) = 6.8.
		return Max * (playerLoc * 0.1f + Mathf.Max(explored, knownObjectives) * 0.9f);
	}
}
