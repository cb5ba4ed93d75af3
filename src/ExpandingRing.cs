/*
 * Draws a set of flat circular rings on the XZ plane that grow from minRadius to maxRadius while
 * Simulate is true, fading colour and width as they grow. Awake builds one unit circle of points
 * shared by every LineRenderer and starts only the first ring; each Update scales those points by
 * a ring's current radius. A ring whose radius is negative is idle, and a ring starts the next
 * idle one once it passes radiusIncr. With repeating set, rings restart at minRadius instead of
 * going idle.
 */
using UnityEngine;

public class ExpandingRing : MonoBehaviour
{
	public int segments;
	public float minRadius;
	public float maxRadius;
	public float rate;
	public LineRenderer[] rings;
	public Color minColor;
	public Color maxColor;
	public float minWidth;
	public float maxWidth;
	public bool repeating;
	public AudioClip pulseClip;

	private Vector3[] points;
	private float[] radii;
	private float segmentIncr;
	private float radiusIncr;
	private bool simulate;

	public bool Simulate
	{
		get { return simulate; }
		set
		{
			// The clip plays only on the change from stopped to running, so setting true twice
			// gives one sound.
			if (!simulate && value && pulseClip != null)
			{
				AudioSource.PlayClipAtPoint(pulseClip, transform.position);
			}
			simulate = value;
		}
	}
	
	void Awake ()
	{
		// segmentIncr must be set before CreatePoints, which steps by it.
		segmentIncr = 360.0f / segments;
		CreatePoints();
		radii = new float[rings.Length];
		for (int i = 0; i < rings.Length; i++)
		{
			rings[i].SetVertexCount(segments + 1);
			radii[i] = -1;
		}
		radii[0] = minRadius;
		// The radius at which a ring starts the next one: with min 1, max 5 and 4 rings this is 4
		// / 4 + 1 = 2.
		radiusIncr = (maxRadius - minRadius) / rings.Length + minRadius;
		simulate = false;
	}
	
	void Update ()
	{
		if (!simulate)
		{
			return;
		}

		for (int ii = 0; ii < rings.Length; ii++)
		{
			if (radii[ii] > 0)
			{
				for (int i = 0; i < segments + 1; i++)
				{
					rings[ii].SetPosition(i, points[i]*radii[ii]);
				}
				// Progress from 0 at minRadius to 1 at maxRadius, for example radius 3 with min 1
				// and max 5 gives 0.5, halfway between the two colours and widths.
				float t = (radii[ii] - minRadius)/(maxRadius - minRadius);
				Color color = Color.Lerp(minColor, maxColor, t);
				float width = Mathf.Lerp(minWidth, maxWidth, t);
				rings[ii].SetColors(color, color);
				rings[ii].SetWidth(width, width);
				rings[ii].gameObject.SetActive(true);
				radii[ii] += rate * Time.deltaTime;
				if (radii[ii] >= radiusIncr && ii + 1 < rings.Length)
				{
					if (radii[ii + 1] < 0)
					{
						radii[ii + 1] = minRadius;
						if (pulseClip != null)
						{
							AudioSource.PlayClipAtPoint(pulseClip, transform.position);
						}
					}
				}
				if (radii[ii] >= maxRadius)
				{
					if (repeating)
					{
						radii[ii] = minRadius;
						if (pulseClip != null)
						{
							AudioSource.PlayClipAtPoint(pulseClip, transform.position);
						}
					}
					else
					{
						radii[ii] = -1;
						rings[ii].gameObject.SetActive(false);
					}
				}
			}
		}
	}

	void CreatePoints ()
	{
		// One extra point repeats the first at 360 degrees so the line closes into a loop.
		points = new Vector3[segments + 1];
		float segment = 0.0f;
		for (int i = 0; i < segments + 1; i++)
		{
			float x = Mathf.Sin(segment * Mathf.Deg2Rad);
			float z = Mathf.Cos(segment * Mathf.Deg2Rad);
			points[i] = new Vector3(x, 0, z);
			segment += segmentIncr;
		}
	}
}
