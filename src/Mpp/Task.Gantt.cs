using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// What a Gantt chart needs of a task: its dates as metric days.
    /// </summary>
    public partial class Task : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        public DateTime EarliestStart { get { throw new NotImplementedException(); } }
        public void SetMetrics(bool a, bool b) { throw new NotImplementedException(); }
    }
}
