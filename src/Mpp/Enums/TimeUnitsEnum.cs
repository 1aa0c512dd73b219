namespace ValdeTra.Mpp
{
    /// <summary>
    /// The unit a duration or work value is shown in. The ELAPSED_ units count clock time.
    /// </summary>
    public enum TimeUnitsEnum
    {
        MINUTES,
        HOURS,
        DAYS,
        WEEKS,
        MONTHS,
        ELAPSED_MINUTES,
        ELAPSED_HOURS,
        ELAPSED_DAYS,
        ELAPSED_WEEKS,
        ELAPSED_MONTHS
    }
}
