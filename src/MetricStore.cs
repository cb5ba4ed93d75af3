/*
 * Caches averaged metric values from the MetricTracker singleton for a fixed list of keys, so a
 * calculator reads stable numbers. The Snapshot methods fill the cache with raw or percentage
 * averages, for every tracked key or a chosen subset; GetMetric and GetAllMetrics read it. A
 * snapshot must come before a read.
 */
using System.Collections.Generic;
using UnityEngine;

public class MetricStore
{
	private List<MetricKey> metricKeys;

	Dictionary<MetricKey, float> metricScores;

	public MetricStore(List<MetricType> types)
	{
		List<MetricKey> keys = new List<MetricKey>();
		foreach (MetricType type in types)
		{
			// Keys built from bare types get id -1, the same as MetricKey's default.
			keys.Add(new MetricKey(type));
		}
		this.metricKeys = keys;

		this.metricScores = new Dictionary<MetricKey, float>();
	}

	public MetricStore( List<MetricKey> keys )
	{
		this.metricKeys = keys;

		this.metricScores = new Dictionary<MetricKey, float>();
	}

	public void SnapshotRaw()
	{
		foreach(MetricKey key in metricKeys)
		{
			this.metricScores[key] = SingletonBehavior<MetricTracker>.Instance.GetRawAverage(key);
		}
	}

	/// <summary>
	/// These keys need not be in the tracked list; they are cached, but GetAllMetrics reads only
	/// the tracked list.
	/// </summary>
	public void SnapshotRaw(params MetricKey[] keys)
	{
		foreach (MetricKey key in keys)
		{
			this.metricScores[key] = SingletonBehavior<MetricTracker>.Instance.GetRawAverage(key);
		}
	}

	public void SnapshotPercentage()
	{
		foreach (MetricKey key in metricKeys)
		{
			this.metricScores[key] = SingletonBehavior<MetricTracker>.Instance.GetPercentageAverage(key);
		}
	}

	public void SnapshotPercentage(params MetricKey[] keys)
	{
		foreach (MetricKey key in keys)
		{
			this.metricScores[key] = SingletonBehavior<MetricTracker>.Instance.GetPercentageAverage(key);
		}
	}

	public float GetMetric(MetricType type, int unitId = -1)
	{
		return GetMetric(new MetricKey(type, unitId));
	}

	public float GetMetric(MetricKey key)
	{
		// A key never snapshotted reads as 0 instead of throwing.
		if(metricScores.ContainsKey(key))
		{
			return this.metricScores[key];
		}
		else
		{
			return 0;
		}
	}

	public float[] GetAllMetrics()
	{
		float[] metrics = new float[metricKeys.Count];

		for (int i = 0; i < metricKeys.Count; i++)
		{
			// Unlike GetMetric, this throws if a tracked key has not been snapshotted yet; values
			// follow the constructor's key order.
			metrics[i] = this.metricScores[metricKeys[i]];
		}

		return metrics;
	}
}
