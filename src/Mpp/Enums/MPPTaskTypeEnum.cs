namespace ValdeTra.Mpp
{
    /// <summary>
    /// Which of units, duration and work a task keeps when another changes.
    /// </summary>
    public enum MPPTaskTypeEnum
    {
        FIXED_UNITS,
        FIXED_DURATION,
        FIXED_WORK
    }
}
