using UnityEngine;

/// <summary>
/// Class representing a metric of some sort
/// </summary>
public class Metric
{
	private float current;
	private float max;
	private float min;

	/// <summary>
	/// Constructor for Metric, with a current value of 'min'
	/// </summary>
	/// <param name="min">Minimum value of the metric</param>
	/// <param name="max">Maximum Value of the metric</param>
	public Metric(float min, float max)
	{
		this.current = min;
		this.max = max;
		this.min = min;
	}

	/// <summary>
	/// Constructor for Metric
	/// </summary>
	/// <param name="current">Initial value of the metric</param>
	/// <param name="min">Minimum value of the metric</param>
	/// <param name="max">Maximum value of the metric</param>
	public Metric(float current, float min, float max)
	{
		this.current = current;
		this.max = max;
		this.min = min;
	}

	/// <summary>
	/// The current value of the metric
	/// </summary>
	public float Current
	{
		get { return this.current; }
		set
		{
			if(value < min || value > max)
			{
				throw new UnityException("Out of range: " + min + " -> " + value + " <- " + max);
			}
			current = value;
		}
	}

	/// <summary>
	/// Returns current metric scaled to be between 0 and 1.
	/// Returns 1 if 'min' equals 'max'.
	/// </summary>
	public float Percentage
	{
		// Linear mapping onto 0 to 1, e.g. min 0, max 10, current 2.5 gives 0.25.
		get { return (min != max) ? ((current - min) / (max - min))
									: 1;}
	}
}
