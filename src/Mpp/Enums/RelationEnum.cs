namespace ValdeTra.Mpp
{
    /// <summary>
    /// The type of a link between two tasks.
    /// </summary>
    public enum RelationEnum
    {
        FINISH_START,
        START_START,
        FINISH_FINISH,
        START_FINISH
    }
}
