using UnityEngine;
using System;
using System.Collections.Generic;


// A specialised dictionary to lookup an array of objects using an enum as a key.
// The array size will be the number of enum fields multiplied by the maximum array size.
// Each x fields in the array belong to a key, where x is the maximum array size.
[Serializable]
public class EnumVariantDict<TKey, TValue>
{
    private const int kSize = 4;

    // Check the generic type is an enum and yield a warning if not.
    public EnumVariantDict()
    {
        if (!EnumType())
        {
            Debug.LogWarning("Invalid key type for enum dictionary.");
        }
        else
        {
            // Each key owns BucketSize() consecutive slots. With 3 members that is 12 slots, and
            // key 2 owns slots 8 to 11.
            int size = BucketSize() * BucketCount();
            values = new TValue[size];
            
            // Create an array to perform intermittent caching for lookups.
            arrayCache = new List<TValue[]>();
            cleanCache = new List<TValue[]>(); // For clearing null elements.
            // There is one cache entry per key; null means it has not been built since the last
            // Set.
            for (var i = 0; i < BucketCount(); ++i)
            {
                arrayCache.Add(null);
                cleanCache.Add(null);
            }
        }
    }
    
    // ATTRIBUTES
    
    [SerializeField][HideInInspector] private TValue[] values;
    
    private List<TValue[]> arrayCache; // Caches values as they are read in an array.
    private List<TValue[]> cleanCache; // As above, but only caches non-null elements in the array.


    // METHODS
    
    // Gets a value of a specified key now knowing matter what type of object is being read.
    // For example, if a single enumeration entry deals with three values: foo = [11, 12, 13],
    // get("foo") will return [11, 12, 13].
    public TValue[] Get(TKey key)
    {
        if (!EnumType())
        {
            Debug.LogWarning("Invalid key type for enum dictionary.");
            return null;
        }
        Resize();
        
        // Get array and check that it's not cached already.
        var index = Index(key);
        // The cached array is handed out by reference, so writes into it change later Get results
        // but never the values array.
        var array = arrayCache[index];
        if (array == null)
        {
            array = new TValue[BucketSize()];
            var startIndex = index * BucketSize();
            for (int i = 0; i < BucketSize(); ++i)
            {
                array[i] = values[i + startIndex];
            }
            
            // Cache.
            arrayCache[index] = array;
        }
        return array;
    }
    
    // Does the same as above, but returns only the non-null entries.
    public TValue[] GetClean(TKey key)
    {
        if (!EnumType())
        {
            Debug.LogWarning("Invalid key type for enum dictionary.");
            return null;
        }
        Resize();
        
        var index = Index(key);
        var cleanArray = cleanCache[index];
        // Get fills arrayCache as a side effect, so the clean list is always built from the same
        // per-key array.
        var array = Get(key);
        if (cleanArray == null)
        {
            var cleanList = new List<TValue>();
            foreach(var val in array)
            {
                // For a value-type TValue this test is always true, so nothing is dropped.
                if (val != null)
                {
                    cleanList.Add(val);
                }
            }
            cleanArray = cleanList.ToArray();
            cleanCache[index] = cleanArray;
        }
        
        return cleanArray;
    }
    
    // Gets a value of a specified string key so it is AOT safe.
    public TValue[] Get(string key)
    {
        return Get((TKey)Enum.Parse(typeof(TKey), key));
    }

    // Sets a value of a specified key as an array of length of the maximum size each entry should have.
    // If fewer values are provided, then set the rest as null: i.e. foo: [42, null, null].
    // This is more efficient than using lists as it removes the need to create and destroy/garbage collect them.
    public void Set(TKey key, TValue[] value)
    {
        if (!EnumType())
        {
            Debug.LogWarning("Invalid key type for enum dictionary.");
        }
        else
        {
            Resize();
            
            var index = Index(key);
            // The cached array is reused in place so arrays already returned by Get see the new
            // values.
            var array = arrayCache[index];
            if (array == null)
            {
                array = new TValue[BucketSize()];
            }
            var startIndex = index * BucketSize();
            for (int i = 0; i < BucketSize(); ++i)
            {
                // Elements past BucketSize() are ignored. A null or short array fills the
                // remaining slots with default values.
                var entry = value != null && i < value.Length ? value[i] : default(TValue);
                values[i + startIndex] = entry;
                array[i] = entry;
            }
            arrayCache[index] = array;
            // The clean cache is cleared and rebuilt on the next GetClean.
            cleanCache[index] = null;
        }
    }

    // Sets a value of a specified string key so it is AOT safe.
    public void Set(string key, TValue[] value)
    {
        Set((TKey)Enum.Parse(typeof(TKey), key), value);
    }

    // Resize the cache if needed.
    private void Resize()
    {
        int expectedSize = BucketSize() * Enum.GetNames(typeof(TKey)).Length;
        // The array only grows, so a slot keeps its value when key members are added at the end.
        if (expectedSize > values.Length)
        {
            TValue[] newValues = new TValue[expectedSize];
            for (int i = 0; i < values.Length; ++i)
            {
                newValues[i] = values[i];
            }
            values = newValues;
            // The lists are padded to the slot count, which is at least the key count every index
            // needs.
            while (arrayCache.Count < expectedSize)
            {
                arrayCache.Add(null);
                cleanCache.Add(null);
            }
        }
    }
    
    // Get the one-dimensional start index of an enum key, so it can be used to concurrently lookup the array of values it relates to.
    private int Index(TKey key)
    {
        int index = 0;
        foreach (TKey k in Enum.GetValues(typeof(TKey)))
        {
            if (k.Equals(key))
            {
                break;
            }
            ++index;
        }
        return index;
    }

    // Ensure the generic key type of this Dictionary specialisation is an enum.
    private bool EnumType()
    {
        var kType = typeof(TKey);
        return kType.IsEnum;
    }
    
    // Get the length of the array of values that a specific enum key relates to. For a dict with "foo = [50, 60, 70]", this would be 3.
    public int BucketSize()
    {
        return kSize;
    }

    // Get the length of the array linked with an enum key. For a dict with "foo = [50, 60, 70]"; "bar = [51, 61, 71]", this would be 2.
    public int BucketCount()
    {
        return Enum.GetNames(typeof(TKey)).Length;
    }

    // Get the total size of the dictionary.
    public int Size()
    {
        if (!EnumType())
        {
            Debug.LogWarning("Invalid key type for enum dictionary.");
            return 0;
        }
        return values.Length;
    }
}
