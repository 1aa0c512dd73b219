namespace ValdeTra.Mpp
{
    /// <summary>
    /// The kind of screen a view shows.
    /// </summary>
    public enum ScreenTypes
    {
        NONE,
        GANTT_CHART,
        TASK_SHEET,
        RESOURCE_SHEET
    }
}
