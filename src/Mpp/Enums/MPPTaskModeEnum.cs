namespace ValdeTra.Mpp
{
    /// <summary>
    /// How a task is scheduled.
    /// </summary>
    public enum MPPTaskModeEnum
    {
        AUTO_SCHEDULED,
        MANUALLY_SCHEDULED
    }
}
