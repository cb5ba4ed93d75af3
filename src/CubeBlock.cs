using UnityEngine;

public class CubeBlock : MonoBehaviour
{
	Material material;
	Color opacityColor;

	private int[] index;

	// Use this for initialization
	void Awake()
	{
		// Renderer.material returns a per-instance copy, so opacity and emission changes affect
		// only this cube, not the shared prefab material.
		material = GetComponent<Renderer>().material;
		opacityColor = material.color;
	}

	/// <summary>
	/// Index of self in the format int[3] { x, y, z }
	/// </summary>
	public int[] Index
	{
		get { return this.index; }
		set { this.index = value; }
	}

	public void SetColor(Color color)
	{
		material.SetColor("_EmissionColor", color);
	}

	public void SetOpacity(float alpha)
	{
		// The base color captured in Awake is reused, so only alpha changes and the original RGB
		// is kept.
		opacityColor.a = alpha;
		material.color = opacityColor;
	}

	public string ColorString()
	{
		Color color = material.GetColor("_EmissionColor");
		return "Color(" + color.r + ", " + color.g + ", " + color.b + ")";
	}
}
