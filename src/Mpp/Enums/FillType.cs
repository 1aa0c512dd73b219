namespace ValdeTra.Mpp
{
    /// <summary>
    /// The direction a fill copies values in.
    /// </summary>
    public enum FillType
    {
        Down,
        Up
    }
}
