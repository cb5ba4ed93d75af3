/*
 * Holds the generated rooms and halls together with a bounding box in topology coordinates, from
 * which Map derives the grid size and offset.
 */
using System.Collections.Generic;
using UnityEngine;

public class Topology  {
    private Coordinate minPoint;
    private Coordinate maxPoint;
	private List<TopologyRoom> rooms;
	private List<TopologyHall> halls;

    /// <summary>
    /// The box starts at (0, 0) and only grows, so it always contains the origin.
    /// </summary>
    public Topology() {
        this.minPoint = new Coordinate(0, 0);
        this.maxPoint = new Coordinate(0, 0);
		this.rooms = new List<TopologyRoom>();
		this.halls = new List<TopologyHall>();
    }

	public List<TopologyRoom> Rooms {
		get {
			return this.rooms;
		}
	}

	public List<TopologyHall> Halls {
		get {
			return this.halls;
		}
	}

    public int Width {
        get {
            return maxPoint.x - minPoint.x;
        }
    }

    public int Height {
        get {
            return maxPoint.z - minPoint.z;
        }
    }

    /// <summary>
    /// Assigning widens the box per axis instead of replacing it; setting Min to (-3, 5) on a
    /// minimum of (0, 0) gives (-3, 0).
    /// </summary>
    public Coordinate Min {
        get {
            return minPoint;
        }
        set {
            if (value.x < minPoint.x) {
                minPoint.x = value.x;
            }
            if (value.z < minPoint.z) {
                minPoint.z = value.z;
            }
        }
    }

    /// <summary>
    /// Max likewise only rises, so callers assign both corners of each element to grow the box.
    /// </summary>
    public Coordinate Max {
        get {
            return maxPoint;
        }
        set {
            if (value.x > maxPoint.x) {
                maxPoint.x = value.x;
            }
            if (value.z > maxPoint.z) {
                maxPoint.z = value.z;
            }
        }
    }

	public void Add(TopologyRoom room) {
		this.rooms.Add(room);
	}

	public void Add(TopologyHall hall) {
		this.halls.Add(hall);
	}
}
