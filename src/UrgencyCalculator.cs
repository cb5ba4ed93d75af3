/*
 * Computes a 0 to 10 urgency score from raw averages of enemy and player objective counts and the
 * percentage average of time remaining.
 */
using UnityEngine;

public class UrgencyCalculator : ScoreCalculator
{
	private const float max = 10;
	private const float min = 0;

	/// <summary>
	/// Calculate reads these by position 0, 1 and 2, so their order matters.
	/// </summary>
	private static MetricKey[] metricKeys = new MetricKey[]
	{
		new MetricKey(MetricType.EnemyObjectives),
		new MetricKey(MetricType.PlayerObjectives),
		new MetricKey(MetricType.TimeRemaining)
	};

	public UrgencyCalculator()
		: base(metricKeys) { }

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
		metricStore.SnapshotRaw(metricKeys[0], metricKeys[1]);
		float enemyObjectives	= metricStore.GetMetric(metricKeys[0]);
		float playerObjectives	= metricStore.GetMetric(metricKeys[1]);

		metricStore.SnapshotPercentage(metricKeys[2]);
		// Inverts the percentage: 1 becomes 0 and 0 becomes 1.
		float timeRemaining		= 1 - metricStore.GetMetric(metricKeys[2]);

		float score = playerObjectives * 2  + 4;

		// Only a base of exactly 10 (three player objectives) skips the adjustments and clamp;
		// e.g. player 1, enemy 2, time 0.25 give 6 - 2 + min(0, -1) = 3.
		if (score != max)
		{
			score -= enemyObjectives;
			score += Mathf.Min(0, -2 + 4 * timeRemaining);
			score = Mathf.Clamp(score, Min, max);
		}

		return score;
	}
}
