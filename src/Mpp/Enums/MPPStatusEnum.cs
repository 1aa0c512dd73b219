namespace ValdeTra.Mpp
{
    /// <summary>
    /// Where a task stands against the status date.
    /// </summary>
    public enum MPPStatusEnum
    {
        COMPLETE,
        ON_SCHEDULE,
        LATE,
        FUTURE_TASK
    }
}
