namespace ValdeTra.Mpp
{
    /// <summary>
    /// The library's string table. The English table ships inside the library.
    /// </summary>
    public class Lang
    {
        public string ValueForKey(string key)
        {
            throw new System.NotImplementedException();
        }
    }
}
