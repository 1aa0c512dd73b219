namespace ValdeTra.Mpp
{
    /// <summary>
    /// What the earned value of a task is measured by.
    /// </summary>
    public enum MPPEarnedValueMethodEnum
    {
        PERCENT_COMPLETE,
        PHYSICAL_PERCENT_COMPLETE
    }
}
