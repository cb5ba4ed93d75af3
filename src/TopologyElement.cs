/*
 * Axis-aligned rectangle used by rooms and halls: an origin plus a size that only derived classes
 * can set.
 */
using UnityEngine;

public class TopologyElement {
    protected Coordinate origin;
    protected int width;
    protected int height;

    public TopologyElement() {}

    public Coordinate Origin {
        get {
            return origin;
        }
    }

    /// <summary>
    /// Corner opposite the origin; origin (2, 3) with width 4 and height 5 gives (6, 8).
    /// </summary>
    public Coordinate AntiOrigin {
        get {
            return new Coordinate(origin.x + width, origin.z + height);
        }
    }

    public int Width {
        get {
            return width;
        }
    }

    public int Height {
        get {
            return height;
        }
    }
}
