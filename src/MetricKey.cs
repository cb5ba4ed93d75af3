/*
 * Key pairing a metric type with an id (default -1), compared by field values in dictionaries.
 */
using UnityEngine;

public struct MetricKey
{
	private MetricType metricType;
	private int id;

	public MetricKey(MetricType metricType, int id = -1)
	{
		this.metricType = metricType;
		this.id = id;
	}

	public MetricType Type
	{
		get { return this.metricType; }
	}

	public int Id
	{
		get { return this.id; }
	}
}
