namespace ValdeTra.Mpp.Formatting
{
    /// <summary>
    /// A task's own override of the shapes and colours of one bar type.
    /// </summary>
    public class BarStyleGanttChartEx
    {
        public int Bar_Type;
        public int Start_Shape;
        public int Start_Color;
        public int Middle_Shape;
        public int Middle_Color;
        public int End_Shape;
        public int End_Color;
    }
}
