using System;
using System.Collections.Generic;

// Dictionaries kept as parallel key and value lists for JsonUtility.
public static class SerializableDictionaryHelper
{
    public static void PreSerialize<TKey, TValue>(Dictionary<TKey, TValue> dict, ref List<TKey> keys, ref List<TValue> values)
    {
        keys = new List<TKey>();
        values = new List<TValue>();
        if (dict == null)
            return;
        foreach (var pair in dict)
        {
            keys.Add(pair.Key);
            values.Add(pair.Value);
        }
    }

    // Never null: missing lists give an empty dictionary.
    public static Dictionary<TKey, TValue> PostDeserialize<TKey, TValue>(List<TKey> keys, List<TValue> values)
    {
        var dict = new Dictionary<TKey, TValue>();
        if (keys != null && values != null)
            for (int i = 0; i < Math.Min(keys.Count, values.Count); i++)
                dict[keys[i]] = values[i];
        return dict;
    }
}
