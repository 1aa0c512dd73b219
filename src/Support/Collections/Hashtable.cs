namespace ValdeTra.Support.Collections
{
    /// <summary>
    /// The library's table of values by key.
    /// </summary>
    public class Hashtable : System.Collections.Hashtable
    {
    }
}
