namespace ValdeTra.Support.Collections
{
    /// <summary>
    /// The library's list of values sorted by key.
    /// </summary>
    public class SortedList : System.Collections.SortedList
    {
    }
}
