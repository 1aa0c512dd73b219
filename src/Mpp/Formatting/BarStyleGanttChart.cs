namespace ValdeTra.Mpp.Formatting
{
    /// <summary>
    /// A bar style of a Gantt chart view: which tasks it shows for (masks of StyleFilter bits),
    /// the field codes its bar runs from and to, its row, and its shapes and colours.
    /// </summary>
    public class BarStyleGanttChart : BarStyleGanttChartEx
    {
        public string Name;
        public int Style_Row;
        public int Style_From;
        public int Style_To;
        public long Style_ShowForTasks;
        public long Style_HideForTasks;
        public int Standard;
        public bool Color_RGB;
    }
}
