namespace ValdeTra.Mpp
{
    /// <summary>
    /// The date constraint of a task.
    /// </summary>
    public enum ConstraintTypeEnum
    {
        AS_SOON_AS_POSSIBLE,
        AS_LATE_AS_POSSIBLE,
        MUST_START_ON,
        MUST_FINISH_ON,
        START_NO_EARLIER_THAN,
        START_NO_LATER_THAN,
        FINISH_NO_EARLIER_THAN,
        FINISH_NO_LATER_THAN
    }
}
