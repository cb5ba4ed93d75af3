/*
 * Computes a 0 to 10 fitness score by snapshotting percentage averages of one enemy unit's health
 * and the player's health, then mapping their difference linearly onto that range.
 */
using UnityEngine;

public class FitnessCalculator : ScoreCalculator
{
	#region Member Fields
	private const float max = 10;
	private const float min = 0;

	private int unitId;
	#endregion

	#region Constructor
	public FitnessCalculator(int unitId)
		: base(new MetricKey[]
		{
			new MetricKey(MetricType.EnemyHealth, unitId),
			new MetricKey(MetricType.PlayerHealth)
		})
	{
		this.unitId = unitId;
	}
	#endregion

	#region Properties
	public static float Max
	{
		get { return max; }
	}

	public static float Min
	{
		get { return min; }
	}
	#endregion

	#region ScoreCalculator Methods
	public override float Calculate()
	{
		metricStore.SnapshotPercentage();

		float playerHealth = metricStore.GetMetric(MetricType.PlayerHealth);
		// This key must match the constructor's key in both type and unitId; MetricKey compares by
		// field values, so any other id reads 0.
		float enemyHealth = metricStore.GetMetric(MetricType.EnemyHealth, unitId);

		// Each percentage is in 0..1, so the difference is in -1..1; e.g. enemy 0.8 and player 0.2
		// give 10 * (0.5 + 0.3) = 8, and equal health gives 5.
		return Max * (0.5f + (enemyHealth - playerHealth) / 2);
	}
	#endregion
}
