namespace ValdeTra.Mpp
{
    /// <summary>
    /// What a table column's field is.
    /// </summary>
    public static class Column
    {
        public static bool IsTaskFinishDate(int field)
        {
            throw new System.NotImplementedException();
        }
    }
}
