namespace ValdeTra.Mpp
{
    /// <summary>
    /// The unit a duration in minutes is read in.
    /// </summary>
    public enum MPPTimeUnit
    {
        MINUTES,
        HOURS,
        DAYS,
        WEEKS,
        MONTHS
    }
}
