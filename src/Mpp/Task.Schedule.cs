using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// The calendar arithmetic of a task and the helpers that keep its dates and duration in step.
    /// </summary>
    public partial class Task : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        public MPXCalendar GetCalendar(bool withResources = false, bool forLag = false) { throw new NotImplementedException(); }
        internal DateTime getDate(MPXCalendar calendar, DateTime date, TimeSpan span, bool elapsed, bool exact = false) { throw new NotImplementedException(); }
        internal DateTime getDate(MPXCalendar calendar, DateTime date, MPPDuration lag, int direction) { throw new NotImplementedException(); }
        public DateTime GetDateStartingFrom(DateTime date, TimeSpan span) { throw new NotImplementedException(); }
        public MPPDuration GetDuration() { throw new NotImplementedException(); }
        public MPPDuration GetDurationTo(DateTime date) { throw new NotImplementedException(); }
        public Task GetManualParent() { throw new NotImplementedException(); }
        internal void SetDuration() { throw new NotImplementedException(); }
        internal void SetStart() { throw new NotImplementedException(); }
        internal void SetFinish(bool fromWork) { throw new NotImplementedException(); }
        internal void SetScheduled() { throw new NotImplementedException(); }
        internal bool CheckDate(DateTime date, bool isStart) { throw new NotImplementedException(); }
    }
}
