using UnityEngine;

public class Coordinate
{
	// Class representing a position on an x-z plane.
	
	public int x, z;

	public Coordinate(int x, int z) {
		this.x = x;
		this.z = z;
	}

	public override bool Equals(object obj)
	{
		// If parameter is null or not a Coordinate, return false.
		if ( ReferenceEquals(obj, null) ) {
			return false;
		}
		
		Coordinate coord = obj as Coordinate;
		if ( ReferenceEquals(coord, null) ) {
			return false;
		}

		return (coord.x == x) && (coord.z == z);
	}

	public bool Equals(int x, int z) {
		return (this.x == x) && (this.z == z);
	}

	/// <summary>
	/// This is Euclidean distance in cells. For example, from (0,0) to (3,4) it is 5.
	/// </summary>
	public float Distance(int x, int z) {
		int diffx = this.x-x;
		int diffz = this.z-z;

		return Mathf.Sqrt(diffx*diffx + diffz*diffz);
	}

	public float Distance(Coordinate other) {
		return Distance(other.x, other.z);
	}

	public override int GetHashCode()
	{
		// This is x shifted up 16 bits plus z. Coordinates that fall outside 16 bits can collide,
		// but equal coordinates always hash alike.
		return (x << 16) + z;
	}

	public override string ToString()
	{
		return "[" + x.ToString() + "," + z.ToString() + "]";
	}
}
