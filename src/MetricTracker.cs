using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class to track all metrics and facilitate their reading
/// </summary>
public class MetricTracker : SingletonBehavior<MetricTracker>, EventListener
{
	private Dictionary<MetricKey, List<int>> sourceKeys;

	private Dictionary<int, MetricSource> sources;
	private Dictionary<int, Metric> metrics;

	private int nextId;

	protected override void Awake()
	{
		base.Awake();

		sourceKeys = new Dictionary<MetricKey, List<int>>();

		sources = new Dictionary<int, MetricSource>();
		metrics = new Dictionary<int, Metric>();

		nextId = 0;
	}

	private void Start()
	{
		// Subscribe to the update event, which is when everyone should have stuff ready
		SingletonBehavior<EventTracker>.Instance.Subscribe(this, GameEventType.PostUpdate);
	}

	public void UpdateMetrics()
	{
		// Iterate through all the metric keys that we have
		foreach(var pair in sourceKeys)
		{
			MetricKey key = pair.Key;
			List<int> list = pair.Value;

			foreach(int id in list)
			{
				// This try/catch is for debugging purposes for now, can be removed
				// otherwise
				try
				{
					// Each registration has its own Metric, so several sources under one key are
					// averaged later rather than overwriting each other.
					metrics[id].Current = sources[id].GetMetric(key.Type, key.Id);
				}
				catch(UnityException e)
				{
					Debug.LogException(e);
					Debug.LogError("Key: " + key.Type + ", ID: " + key.Id + ", Source: " + sources[id]);
				}
			}
		}
	}

	// Registers a metric source with a key +
	// initializes its key to a range if it doesn't already have one
	public void Register(MetricSource source, MetricType type, float min, float max, int id = -1)
	{
		MetricKey key = new MetricKey(type, id);

		if (!sourceKeys.ContainsKey(key))
		{
			List<int> list = new List<int>();
			sourceKeys[key] = list;
		}

		// Add the next valid index
		sourceKeys[key].Add(nextId);
		sources[nextId] = source;
		// A new metric starts at min, so it reads 0 percent until its first update.
		metrics[nextId] = new Metric(min, max);

		// Increment our assigned ids to avoid repeat indices
		nextId++;
	}

	/// <summary>
	/// Returns the raw average of the metric since no max/min is set, this
	/// will fluctuate depending on what sources are registered.
	/// e.g. percentage of objectives completed required knowing how many objectives
	/// are in the maps
	/// </summary>
	public float GetRawAverage(MetricKey key)
	{
		float avg = 0;

		// An unregistered key returns 0, which also avoids dividing by an empty count.
		if (!sourceKeys.ContainsKey(key))
		{
			return 0;
		}

		List<int> ids = sourceKeys[key];

		foreach (int id in ids)
		{
			avg += metrics[id].Current;
		}

		return avg / ids.Count;
	}

	public float GetPercentageAverage(MetricKey key)
	{
		float avg = 0;

		if (!sourceKeys.ContainsKey(key))
		{
			return 0;
		}

		List<int> ids = sourceKeys[key];

		foreach(int id in ids)
		{
			avg += metrics[id].Percentage;
		}

		return avg / ids.Count;
	}

	#region EventListener Methods
	/// <summary>
	/// Subscribed only to PostUpdate in Start, so every event received triggers a full refresh.
	/// </summary>
	public void Notify(GameEvent e)
	{
		UpdateMetrics();
	}
	#endregion
}
