namespace ValdeTra.Mpp
{
    /// <summary>
    /// The figures a task gives per time period.
    /// </summary>
    public enum TaskTimephasedFields
    {
        RemainingCumulativeWork,
        RemainingCumulativeActualWork,
        BaselineRemainingCumulativeWork,
        RemainingTasks,
        RemainingActualTasks,
        BaselineRemainingTasks,
        ACWP,
        BCWP,
        BCWS,
        CV,
        SV,
        SPI,
        CPI
    }
}
