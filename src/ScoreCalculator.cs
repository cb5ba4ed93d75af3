/*
 * Base for score calculators: each subclass passes its metric keys or types to a constructor,
 * which builds the MetricStore that Calculate snapshots and reads.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class to calculate a non-algorithmic score
/// </summary>
public abstract class ScoreCalculator
{
	protected MetricStore metricStore;

	/// <summary>
	/// Calculates the score
	/// </summary>
	/// <returns>Score</returns>
	public abstract float Calculate();

	#region Constructors
	protected ScoreCalculator(MetricKey[] keys)
	{
		metricStore = new MetricStore(new List<MetricKey>(keys));
	}

	protected ScoreCalculator(MetricType[] types)
	{
		metricStore = new MetricStore(new List<MetricType>(types));
	}
	#endregion

	#region Helper Methods

	/// <summary>
	/// Divides by the count of values, not the sum of weights; e.g. values {1, 0.5} and weights {2,
	/// 2} give (2 + 1) / 2 = 1.5. Weights must be at least as long as values.
	/// </summary>
	protected float WeightedAverage(float[] values, float[] weights)
	{
		float average = 0;
		for (int i = 0; i < values.Length; i++)
		{
			average += values[i] * weights[i];
		}
		return average / values.Length;
	}
	#endregion
}
