/*
 * Stores a fixed-size vector of floats, one slot per AttributeType, and caches its Euclidean
 * length in magnitude. The constructors, both indexer setters, Clamp, Scale and the operators all
 * recompute that length through OnAttributesUpdated, while Normalize sets it to 1 directly. The
 * operators and the Scaled and Normalized helpers work on copies, so their inputs stay unchanged.
 * The static min and max set the bounds for Clamp and Scale on every instance.
 */
using UnityEngine;

[System.Serializable]
public class Attributes {

    float[] attributes;
    float magnitude;
    /// <summary>
    /// Every instance shares these, so changing them changes how all later Clamp and Scale calls
    /// map values.
    /// </summary>
    public static float max = 10, min = 0;

    public Attributes(float exploration = 0, float objectiveness = 0, float aggressiveness = 0) {
        // The array length follows the number of AttributeType names. This constructor fills only
        // the three named slots; any other slots stay 0.
        attributes = new float[System.Enum.GetNames(typeof(AttributeType)).Length];
        attributes[(int)AttributeType.Exploration] = exploration;
        attributes[(int)AttributeType.Objectiveness] = objectiveness;
        attributes[(int)AttributeType.Aggressiveness] = aggressiveness;
        OnAttributesUpdated();
    }

    public Attributes(Vector3 v) {
        attributes = new float[System.Enum.GetNames(typeof(AttributeType)).Length];
        attributes[(int)AttributeType.Exploration] = v.x;
        attributes[(int)AttributeType.Objectiveness] = v.y;
        attributes[(int)AttributeType.Aggressiveness] = v.z;
        OnAttributesUpdated();
    }

    /// <summary>
    /// Copies only indices 0 to 2, so the source needs at least three entries. The copy gets its
    /// own new array.
    /// </summary>
    public Attributes (Attributes attr) {
        attributes = new float[System.Enum.GetNames(typeof(AttributeType)).Length];
        attributes[0] = attr[0];
        attributes[1] = attr[1];
        attributes[2] = attr[2];
        OnAttributesUpdated();
    }

    public int Length {
        get { return attributes.Length; }
    }

    public float Magnitude {
        get { return magnitude; }
    }

    public float this[AttributeType type] {
        get {
            return attributes[(int)type];
        }
        set {
            attributes[(int)type] = value;
            OnAttributesUpdated();
        }
    }

    public float this[int type] {
        get {
            return attributes[type];
        }
        set {
            attributes[type] = value;
            OnAttributesUpdated();
        }
    }

    public Vector3 GetVector3() {
        return new Vector3(this[0], this[1], this[2]);
    }

    public void Clamp() {
        for(int i = 0; i < Length; i++) {
            attributes[i] = Mathf.Clamp(attributes[i], min, max);
        }
        OnAttributesUpdated();
    }

    public void Scale() {
        for(int i = 0; i < Length; i++) {
            // Maps min..max onto 0..1. With min 0 and max 10, a value of 4 becomes 0.4. Values
            // outside the range land below 0 or above 1 unless Clamp ran first.
            attributes[i] = (attributes[i] - min) / (max - min);
        }
        OnAttributesUpdated();
    }

    public void Normalize() {
        // Divides by the cached length, which every mutation keeps current. Afterwards it sets
        // magnitude to 1 instead of recomputing it.
        float inverseMagnitude = 1.0f / magnitude;
        for(int i = 0; i < Length; i++) {
            attributes[i] = attributes[i] * inverseMagnitude;
        }
        magnitude = 1;
    }

    public override string ToString() {
        return string.Join(", ", System.Array.ConvertAll<float, string>(attributes, x => x.ToString()));
    }

    public static Attributes Scaled(Attributes attributes) {
        Attributes toReturn = new Attributes(attributes);
        toReturn.Scale();
        return toReturn;
    }

    public static Attributes Normalized(Attributes attributes) {
        Attributes toReturn = new Attributes(attributes);
        toReturn.Normalize();
        return toReturn;
    }

    /// <summary>
    /// Compares entry by entry with exact float equality. Vectors of different lengths are never
    /// equal.
    /// </summary>
    public bool Equals(Attributes second) {
        if (Length != second.Length) return false;
        for (int i = 0; i < Length; i++) {
            if (this[i] != second[i]) return false;
        }
        return true;
    }

    private void OnAttributesUpdated() {
        float sumSqr = 0;
        for(int i = 0; i < Length; i++) {
            sumSqr += this[i] * this[i];
        }
        magnitude = Mathf.Sqrt(sumSqr);
    }

    public static Attributes operator *(Attributes attr, float d) {
        Attributes toReturn = new Attributes(attr);
        for (int i = 0; i < attr.Length; i++) {
            toReturn[i] *= d;
        }
        toReturn.OnAttributesUpdated();
        return toReturn;
    }

    public static Attributes operator +(Attributes first, Attributes second) {
        Attributes toReturn = new Attributes(0,0,0);
        for (int i = 0; i < toReturn.Length; i++) {
            toReturn[i] = first[i] + second[i];
        }
        toReturn.OnAttributesUpdated();
        return toReturn;
    }

    public static Attributes operator -(Attributes final, Attributes initial) {
        Attributes toReturn = new Attributes(0, 0, 0);
        for (int i = 0; i < toReturn.Length; i++) {
            toReturn[i] = final[i] - initial[i];
        }
        toReturn.OnAttributesUpdated();
        return toReturn;
    }
}
