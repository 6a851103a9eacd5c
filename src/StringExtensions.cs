/// <summary>
/// Compares two strings ordinally, ignoring case; two nulls count as equal, and null never equals a
/// string.
/// </summary>
public static class StringExtensions
{
    public static bool EqualsCaseInsensitive(this string a, string b)
    {
        return string.Equals(a, b, System.StringComparison.OrdinalIgnoreCase);
    }
}
