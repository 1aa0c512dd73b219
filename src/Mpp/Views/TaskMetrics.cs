using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A task's dates as days from its EarliestStart, for drawing (NaN where a date is unset),
    /// and per view whether its bar has start, middle and end shapes.
    /// </summary>
    public class TaskMetrics
    {
        public double Start;
        public double Finish;
        public double BaselineStart;
        public double BaselineFinish;
        public double CompleteThrough;
        public double Deadline;
        public Dictionary<string, int> ShapeStart;
        public Dictionary<string, int> ShapeMiddle;
        public Dictionary<string, int> ShapeFinish;
    }
}
