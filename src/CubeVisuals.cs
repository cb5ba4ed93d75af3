using UnityEngine;

public class CubeVisuals : MonoBehaviour
{
	#region Constants
	/// <summary>
	/// Unused: the grid built below has lineCount cubed (1331) cubes, not this many.
	/// </summary>
	const int cubeCount = 1000;
	const int lineCount = 11;

	const float cubeSize = 0.1f;
	#endregion
	#region Editor Exposed Fields
	public GameObject cubeBlockPrefab;
	public Camera cubeCamera;

	public float spacing = 0.07f;

	public float cameraSpeed = 0.5f;
	public float minViewDistance = 0.3f;
	public float mouseDragRate = 0.25f;

	public float activeSliceOpacity = .8f;
	public float neighbourSliceOpacity = .2f;
	public float inactiveSliceOpacity = .1f;

	public float opacityFadeRate = 1f;
	public float hoveredOpacity = 1f;
	#endregion

	#region Member Fields
	CubeBlock[,,] cubes;

	CubeBlock pointOfInterest;

	Vector3 mouseStartPos;

	int activeSlice;
	CubeBlock hoveredCube;


	bool mouseMoved;
	ViewMode viewMode;

	ViewMode previousSelection;
	#endregion

	#region Unity Calls
	void Awake()
	{
		cubes = new CubeBlock[lineCount, lineCount, lineCount];
		mouseMoved = false;
	}

	// Use this for initialization
	void Start()
	{
		for (int y = 0; y < lineCount; y++)
		{
			for (int z = 0; z < lineCount; z++)
			{
				for (int x = 0; x < lineCount; x++)
				{
					// Each step is spacing plus cubeSize, e.g. 0.07 + 0.1 = 0.17 units, so index
					// 10 sits 1.7 units from this object's position.
					Vector3 pos = new Vector3(
						x * (spacing + cubeSize),
						y * (spacing + cubeSize),
						z * (spacing + cubeSize)
					) + transform.position;

					GameObject cube = Instantiate(cubeBlockPrefab, pos, new Quaternion()) as GameObject;

					// Default parent to self
					cube.transform.parent = this.transform;

					cubes[x, y, z] = cube.GetComponent<CubeBlock>();
					cubes[x, y, z].Index = new int[3] { x, y, z };
				}
			}
		}

		LoadColors();

		// With lineCount 11 the valid indices are 0 to 10, so 5 is the centre cube.
		int mid = 5;
		// Set the initial point of interest to the cube in the middle of the cube set
		pointOfInterest = cubes[mid, mid, mid];
		activeSlice     = mid;

		SetOpacityByFloor();
	}

	// Update is called once per frame
	void Update()
	{
		// Have the camera always look at the point of interest
		cubeCamera.transform.LookAt(pointOfInterest.transform);

		float mouseWheel = Input.GetAxis("Mouse ScrollWheel");

		// Zooming out (negative wheel) is always allowed, while zooming in stops once the camera
		// is within minViewDistance of the point of interest.
		if (mouseWheel < 0f ||
			(mouseWheel > 0f && Vector3.Distance(cubeCamera.transform.position, pointOfInterest.transform.position) > minViewDistance))
		{
			// Zoom based on mouse wheel
			cubeCamera.transform.position = cubeCamera.transform.position + (cubeCamera.transform.forward * mouseWheel);
		}

		if(Input.GetMouseButtonDown(0))
		{
			mouseStartPos = Input.mousePosition;
		}

		else if(Input.GetMouseButton(0))
		{
			// The delta is measured against the previous frame's mouse position, because
			// mouseStartPos is reset after each rotation, so the rotation is incremental.
			Vector3 delta = (Input.mousePosition - mouseStartPos) * mouseDragRate;

			if (delta != Vector3.zero)
			{
				// We moved with at least x,y
				mouseMoved = true;
			}

			// Update the camera's position
			cubeCamera.transform.RotateAround(pointOfInterest.transform.position, cubeCamera.transform.right, -delta.y);
			cubeCamera.transform.RotateAround(pointOfInterest.transform.position, cubeCamera.transform.up,    delta.x);

			mouseStartPos = Input.mousePosition;
		}

		else if(Input.GetMouseButtonUp(0))
		{
			// A press and release with no drag counts as a click on the hovered cube; any drag
			// only rotates the camera.
			if (!mouseMoved && hoveredCube != null)
			{
				// Didn't move with mouse down => Clicked on a block
				pointOfInterest = hoveredCube;

				SetOpacityByInterest();
			}

			mouseMoved = false;
		}

		if(Input.GetKeyDown("w"))
		{
			int[] index = pointOfInterest.Index;

			// The slice is taken from the point of interest's y index, so switching from section
			// to floor view starts at the current cube's level.
			activeSlice = index[1];
			// Increment the level, no wrap around
			if (activeSlice < lineCount - 1)
			{
				activeSlice += 1;

				pointOfInterest = cubes[index[0], index[1] + 1, index[2]];
			}

			SetOpacityByFloor();
		}

		else if(Input.GetKeyDown("s"))
		{
			int[] index = pointOfInterest.Index;

			activeSlice = index[1];
			// Decrement level, no wrap around
			if (activeSlice > 0)
			{
				activeSlice--;

				pointOfInterest = cubes[index[0], index[1] - 1, index[2]];
			}

			SetOpacityByFloor();
		}

		else if (Input.GetKeyDown("d"))
		{
			int[] index = pointOfInterest.Index;

			// Section navigation uses the x index, so 'a' and 'd' move along x while 'w' and 's'
			// move along y.
			activeSlice = index[0];
			// Increment the section, no wrap around
			if (activeSlice < lineCount - 1)
			{
				activeSlice += 1;

				pointOfInterest = cubes[index[0] + 1, index[1], index[2]];
			}

			SetOpacityBySection();
		}

		else if (Input.GetKeyDown("a"))
		{
			int[] index = pointOfInterest.Index;

			activeSlice = index[0];
			// Decrement the section, no wrap around
			if (activeSlice > 0)
			{
				activeSlice -= 1;

				pointOfInterest = cubes[index[0] - 1, index[1], index[2]];
			}

			SetOpacityBySection();
		}

		else if (Input.GetKeyDown("space"))
		{
			// Space leaves Interest mode and restores whichever slice view was active before the
			// click.
			if (viewMode == ViewMode.Interest)
			{
				if(previousSelection == ViewMode.Floor)
				{
					SetOpacityByFloor();
				}
				else
				{
					SetOpacityBySection();
				}
			}
		}

		// Do the raycast if we can select, do not select cubes when viewing POI
		if (viewMode != ViewMode.Interest)
		{
			// Grab a list of hits by casting a ray from the camera through the cursor
			Ray ray = cubeCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit[] hits = Physics.RaycastAll(ray);

			Transform closestHit = null;
			// Ignored until the first qualifying hit, because closestHit == null is checked first.
			float minimumDistance = 0f;

			foreach (RaycastHit hit in hits)
			{
				// If the thing we hit is a cube
				var cube = hit.transform.GetComponent<CubeBlock>();
				// Only cubes on the active slice can be hovered, so faded cubes in front of the
				// slice do not block selection.
				if (cube != null && CubeIsOnSlice(cube))
				{
					// If we don't have a cube currently or the hit is closer than the last cube, set it
					if (closestHit == null || Vector3.Distance(hit.transform.position, cubeCamera.transform.position) < minimumDistance)
					{
						closestHit = hit.transform;
						minimumDistance = Vector3.Distance(hit.transform.position, cubeCamera.transform.position);
					}
				}
			}

			// We have at least one hit
			if (closestHit != null)
			{
				// We didn't have anything hovered before
				if (hoveredCube == null)
				{
					// Update the new hovered cube
					hoveredCube = closestHit.transform.GetComponent<CubeBlock>();

					// No other cube was hovered, so none needs its opacity restored here.
					hoveredCube.SetOpacity(hoveredOpacity);
				}
				// Otherwise we have a hovered cube
				else if (closestHit != hoveredCube.transform)
				{
					// Set the hovered cube opacity to active
					hoveredCube.SetOpacity(activeSliceOpacity);

					// Update the new hovered cube
					hoveredCube = closestHit.transform.GetComponent<CubeBlock>();

					hoveredCube.SetOpacity(hoveredOpacity);
				}
			}
			else
			{
				// Cleanup, remove hover and reset cube to opaque
				if (hoveredCube != null)
				{
					// The hover highlight is dropped by putting the cube back to the active-slice
					// opacity, which assumes hovered cubes are always on the active slice.
					hoveredCube.SetOpacity(activeSliceOpacity);
					hoveredCube = null;
				}
			}
		}
	}
	#endregion

	#region Helper Methods


	/// <summary>
	/// Private helper to check if a cube is along the slice
	/// </summary>
	/// <param name="cube">Cube to check</param>
	/// <returns>If the cube is on the slice in question</returns>
	private bool CubeIsOnSlice(CubeBlock cube)
	{
		// Check the floor index
		if (viewMode == ViewMode.Floor)
		{
			// If the y index matches, return true
			return cube.Index[1] == activeSlice;
		}
		// Otherwise check the section index
		else
		{
			// If the x index matches, return true
			return cube.Index[0] == activeSlice;
		}
	}

	/// <summary>
	/// Sets the opacity of the cubes to indicate the active slice on the y axis
	/// </summary>
	private void SetOpacityByFloor()
	{
		viewMode = ViewMode.Floor;
		// The hover reference is cleared because every cube's opacity is rewritten below, so no
		// stale highlight needs restoring.
		hoveredCube = null;
		for (int y = 0; y < lineCount; y++)
		{
			for (int z = 0; z < lineCount; z++)
			{
				for (int x = 0; x < lineCount; x++)
				{
					if (y == activeSlice)
					{
						cubes[x, y, z].SetOpacity(activeSliceOpacity);
					}
					else if (y == activeSlice + 1 || y == activeSlice - 1)
					{
						cubes[x, y, z].SetOpacity(neighbourSliceOpacity);
					}
					else
					{
						cubes[x, y, z].SetOpacity(inactiveSliceOpacity);
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets the opacity of the cubes to indicate the active slice on the x axis
	/// </summary>
	private void SetOpacityBySection()
	{
		viewMode = ViewMode.Section;
		hoveredCube = null;
		for (int y = 0; y < lineCount; y++)
		{
			for (int z = 0; z < lineCount; z++)
			{
				for (int x = 0; x < lineCount; x++)
				{
					if (x == activeSlice)
					{
						cubes[x, y, z].SetOpacity(activeSliceOpacity);
					}
					else if (x == activeSlice + 1 || x == activeSlice - 1)
					{
						cubes[x, y, z].SetOpacity(neighbourSliceOpacity);
					}
					else
					{
						cubes[x, y, z].SetOpacity(inactiveSliceOpacity);
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets the opacity of the cubes to indicate its location relative to 
	/// the point of interest
	/// </summary>
	private void SetOpacityByInterest()
	{
		// Remembered so Space can return to the slice view that was active before.
		previousSelection = viewMode;
		viewMode = ViewMode.Interest;
		hoveredCube = null;
		// Lookup the index of the cube we're actually looking for
		int[] index = pointOfInterest.Index;

		for (int y = 0; y < lineCount; y++)
		{
			for (int z = 0; z < lineCount; z++)
			{
				for (int x = 0; x < lineCount; x++)
				{
					if(x == index[0] && y == index[1] && z == index[2])
					{
						// Make this cube solid
						cubes[x, y, z].SetOpacity(1);
						Attributes attr = SingletonBehavior<ConversionMap>.Instance.Map[x, y, z];
						Debug.Log("Selected: Scores(" + x + ", " + y + ", " + z + "), Attributes(" + attr.ToString() + "), " + cubes[x,y,z].ColorString());
					}
					else
					{
						// Determine the alpha fade of the cube 
						float dist = Vector3.Distance(cubes[x, y, z].transform.position, pointOfInterest.transform.position);
						// Opacity falls off linearly with world distance and clamps at 0; with
						// fade rate 1, a cube 0.34 units away gets alpha 0.66.
						float alpha = Mathf.Max(1 - dist * opacityFadeRate, 0);

						cubes[x, y, z].SetOpacity(alpha);
					}
				}
			}
		}
	}

	private void LoadColors()
	{
		Attributes[,,] map = SingletonBehavior<ConversionMap>.Instance.Map;

		for (int y = 0; y < lineCount; y++)
		{
			for (int z = 0; z < lineCount; z++)
			{
				for (int x = 0; x < lineCount; x++)
				{
					// The grid index is the score triple, and the scaled attribute values become
					// the red, green and blue emission channels.
					Attributes attributes = Attributes.Scaled(map[x, y, z]);

					cubes[x, y, z].SetColor(new Color(attributes[0], attributes[1], attributes[2]));
				}
			}
		}
	}

	private void RandomColors()
	{
		for (int y = 0; y < lineCount; y++)
		{
			for (int z = 0; z < lineCount; z++)
			{
				for (int x = 0; x < lineCount; x++)
				{
					cubes[x, y, z].SetColor(new Color(Random.value, Random.value, Random.value));
				}
			}
		}
	}
	#endregion

	private enum ViewMode
	{
		Floor,
		Section,
		Interest
	}
}
