namespace ValdeTra.Mpp.Formatting
{
    /// <summary>
    /// A task's own override of the shapes and colours of one bar type. A shape of 0 is none;
    /// the middle shape 1 is a full bar and 2 a thin one, the end shapes 1 a diamond and 2 a
    /// summary cap. Bar_Type 2 is a split.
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
