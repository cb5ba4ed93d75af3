using UnityEngine;
using System;


// Act as a lookup table which relates two enumerations to each other through a one dimensional array.
[Serializable]
public class EnumTableDict<TBucket, TKey, TValue>
{
    /// <summary>
    /// Slots are grouped by bucket, with index = key position + key count * bucket position. With 3
    /// keys, key 1 in bucket 1 is slot 1 + 3 * 1 = 4.
    /// </summary>
    [HideInInspector][SerializeField] private TValue[] values;

    // Check key type at instantiation and initiate array.
    public EnumTableDict()
    {
        if (!EnumType())
        {
            Debug.LogWarning("Invalid key type for enum dictionary.");
        }
        else
        {
            int size = Enum.GetNames(typeof(TKey)).Length * Enum.GetNames(typeof(TBucket)).Length;
            values = new TValue[size];
        }
    }

    public int Size()
    {
        if (!EnumType())
        {
            Debug.LogWarning("Invalid key type for enum dictionary.");
            return 0;
        }
        return values.Length;
    }

    public int Buckets()
    {
        return Enum.GetNames(typeof(TBucket)).Length;
    }
    
    // If enum changes, make sure size of array matches at execution time.
    public void Resize()
    {
        int expectedSize = Enum.GetNames(typeof(TKey)).Length * Enum.GetNames(typeof(TBucket)).Length;
        
        // The array only grows. Existing values keep their slot numbers, so adding key members
        // changes which slots a bucket covers.
        if (expectedSize > values.Length)
        {
            TValue[] newValues = new TValue[expectedSize];
            for (int i = 0; i < values.Length && i < expectedSize; ++i)
            {
                newValues[i] = values[i];
            }
            values = newValues;
        }
    }

    // Get/Set with string parameters (are AOT safe).
    public TValue Get(string key, string bucket)
    {
        // Enum.Parse throws for a name that is not a member, and names are case-sensitive.
        return Get((TKey)Enum.Parse(typeof(TKey), key), (TBucket)Enum.Parse(typeof(TBucket), bucket));
    }
    public void Set(string key, string bucket, TValue value)
    {
        Set((TKey)Enum.Parse(typeof(TKey), key), (TBucket)Enum.Parse(typeof(TBucket), bucket), value);
    }

    // Get the value of a specified key and bucket.
    public TValue Get(TKey key, TBucket bucket)
    {
        if (!EnumType())
        {
            Debug.LogWarning("Invalid key type for enum dictionary.");
            return default(TValue);
        }
        Resize();
        int index = Index(key, bucket);
        return values[index];
    }
    
    // Set the value of a specified key and bucket.
    public void Set(TKey key, TBucket bucket, TValue value)
    {
        if (!EnumType())
        {
            Debug.LogWarning("Invalid key type for enum dictionary.");
        }
        else
        {
            Resize();
            int index = Index(key, bucket);
            values[index] = value;
        }
    }
    
    // Get the one-dimensional index for a specified key and bucket.
    private int Index(TKey key, TBucket bucket)
    {
        int index = 0;
        // Position follows Enum.GetValues order, which is sorted by underlying value, not by
        // declaration.
        foreach (TKey k in Enum.GetValues(typeof(TKey)))
        {
            if (k.Equals(key))
            {
                break;
            }
            ++index;
        }
        int table = 0;
        foreach (TBucket b in Enum.GetValues(typeof(TBucket)))
        {
            if (b.Equals(bucket))
            {
                break;
            }
            ++table;
        }
        return index + Enum.GetNames(typeof(TKey)).Length * table;
    }
    
    // Check generic types are enums at run time.
    private static bool EnumType()
    {
        var kType = typeof(TKey);
        var bType = typeof(TBucket);
        return kType.IsEnum && bType.IsEnum;
    }
}
