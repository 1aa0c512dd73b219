namespace ValdeTra.Mpp
{
    /// <summary>
    /// The unit of a timescale tier, from the finest to the coarsest.
    /// </summary>
    public enum TimeScaleUnits
    {
        TIMESCALEUNIT_MINUTES,
        TIMESCALEUNIT_HOURS,
        TIMESCALEUNIT_DAYS,
        TIMESCALEUNIT_WEEKS,
        TIMESCALEUNIT_MONTHS,
        TIMESCALEUNIT_QUARTERS,
        TIMESCALEUNIT_YEARS
    }
}
