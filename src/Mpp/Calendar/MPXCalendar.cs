using System;
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A working-time calendar and its working-time arithmetic.
    /// </summary>
    public class MPXCalendar
    {
        public string Name { get; set; }

        public MPXCalendar(string name)
        {
            Name = name;
        }

        public static int GetDayOfWeekFromTicks(long ticks) { throw new NotImplementedException(); }
        public DateTime getStart(DateTime date) { throw new NotImplementedException(); }
        public DateTime getFinish(DateTime date) { throw new NotImplementedException(); }
        public DateTime getNextWorkingDay(DateTime date) { throw new NotImplementedException(); }
        public DateTime getPreviousWorkingDay(DateTime date) { throw new NotImplementedException(); }
        public DateTime getNextWorkingDate(DateTime date) { throw new NotImplementedException(); }
        public DateTime getDate(DateTime start, TimeSpan span) { throw new NotImplementedException(); }
        public DateTime getDate(DateTime start, TimeSpan span, List<Task.Split> splits) { throw new NotImplementedException(); }
        public TimeSpan getTimeSpan(DateTime start, DateTime finish) { throw new NotImplementedException(); }
        public TimeSpan getTimeSpan(DateTime start, DateTime finish, bool signed) { throw new NotImplementedException(); }
        public TimeSpan getDuration(DateTime start, DateTime finish, List<Task.Split> splits) { throw new NotImplementedException(); }
        public MPXDuration getDurationInMinutes(DateTime start, DateTime finish) { throw new NotImplementedException(); }
        public MPXDuration GetIntersectionForWork(DateTime start, DateTime finish, DateTime workStart, DateTime workFinish) { throw new NotImplementedException(); }
    }
}
