using System.Collections.Generic;

public static class CollectionExtensions
{
    // A uniformly random element (arrays too); default when empty.
    public static T GetRandom<T>(this IList<T> list)
    {
        return list.Count == 0 ? default(T) : list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static int IndexOf<T>(this T[] array, T item)
    {
        return System.Array.IndexOf(array, item);
    }
}
