using System;
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A working-time calendar and its working-time arithmetic: Monday to Friday, 08:00-12:00 and
    /// 13:00-17:00.
    /// </summary>
    public class MPXCalendar
    {
        private static readonly TimeSpan[][] s_Periods =
        {
            new[] { TimeSpan.FromHours(8), TimeSpan.FromHours(12) },
            new[] { TimeSpan.FromHours(13), TimeSpan.FromHours(17) }
        };

        public string Name { get; set; }

        public MPXCalendar(string name)
        {
            Name = name;
        }

        public static int GetDayOfWeekFromTicks(long ticks)
        {
            return (int)new DateTime(ticks).DayOfWeek;
        }

        private static bool IsWorkingDay(DateTime date)
        {
            return date.DayOfWeek != DayOfWeek.Saturday && date.DayOfWeek != DayOfWeek.Sunday;
        }

        /// <summary>
        /// The working days from the day of date on, forward (step 1) or back (step -1). Forward
        /// they end with DateTime's range, so a walk from MaxValue (a late date no successor has
        /// set yet) gives MaxValue again; back, a walk before MinValue (no date, e.g. a Must
        /// Finish On without its date) throws, and the edit that needs it is undone.
        /// </summary>
        private static IEnumerable<DateTime> WorkingDays(DateTime date, int step)
        {
            for (DateTime day = date.Date; ; day = day.AddDays(step))
            {
                if (IsWorkingDay(day))
                {
                    yield return day;
                }
                if (step > 0 && day == DateTime.MaxValue.Date)
                {
                    yield break;
                }
            }
        }

        /// <summary>
        /// The date moved forward onto working time; the end of a working period is no working
        /// time, so Friday 17:00 gives Monday 08:00.
        /// </summary>
        public DateTime getStart(DateTime date)
        {
            foreach (DateTime day in WorkingDays(date, 1))
            {
                foreach (TimeSpan[] period in s_Periods)
                {
                    if (date < day + period[1])
                    {
                        return Max(date, day + period[0]);
                    }
                }
            }
            return DateTime.MaxValue;
        }

        /// <summary>
        /// The date moved back onto the end of working time; the start of a working period is no
        /// working time, so Monday 08:00 gives the Friday before at 17:00.
        /// </summary>
        public DateTime getFinish(DateTime date)
        {
            foreach (DateTime day in WorkingDays(date, -1))
            {
                foreach (TimeSpan[] period in s_Periods.Reverse())
                {
                    if (date > day + period[0])
                    {
                        return Min(date, day + period[1]);
                    }
                }
            }
            throw new ArgumentOutOfRangeException(nameof(date));
        }

        /// <summary>
        /// A typed start on a non-working day moves on to the next working day, at the same time.
        /// </summary>
        public DateTime getNextWorkingDay(DateTime date)
        {
            while (!IsWorkingDay(date))
            {
                date = date.AddDays(1);
            }
            return date;
        }

        /// <summary>
        /// A typed finish on a non-working day moves back to the working day before, at the same
        /// time.
        /// </summary>
        public DateTime getPreviousWorkingDay(DateTime date)
        {
            while (!IsWorkingDay(date))
            {
                date = date.AddDays(-1);
            }
            return date;
        }

        /// <summary>
        /// The date moved forward onto working time, as getStart.
        /// </summary>
        public DateTime getNextWorkingDate(DateTime date)
        {
            return getStart(date);
        }

        /// <summary>
        /// The date span of working time after start (before it when span is negative). The walk
        /// ends where the working time runs out: 3 days from Monday 08:00 end Wednesday 17:00, and
        /// 3 days back from Thursday 08:00 end Monday 08:00.
        /// </summary>
        public DateTime getDate(DateTime start, TimeSpan span)
        {
            if (span == TimeSpan.Zero)
            {
                return start;
            }
            bool forward = span > TimeSpan.Zero;
            TimeSpan left = forward ? span : span.Negate();
            foreach (DateTime day in WorkingDays(start, forward ? 1 : -1))
            {
                foreach (TimeSpan[] period in forward ? s_Periods : s_Periods.Reverse())
                {
                    DateTime from = Max(day + period[0], forward ? start : DateTime.MinValue);
                    DateTime to = Min(day + period[1], forward ? DateTime.MaxValue : start);
                    if (to <= from)
                    {
                        continue;
                    }
                    if (left <= to - from)
                    {
                        return forward ? from + left : to - left;
                    }
                    left -= to - from;
                }
            }
            return DateTime.MaxValue;
        }

        /// <summary>
        /// As getDate for work interrupted by splits (gaps measured as working time from the
        /// start of the work): going forward, the splits that begin before the work is done
        /// lengthen the span; going back from the end of the work, every split does.
        /// </summary>
        public DateTime getDate(DateTime start, TimeSpan span, List<Task.Split> splits)
        {
            foreach (Task.Split split in (splits ?? new List<Task.Split>()).OrderBy(s => s.fromStart))
            {
                if (span < TimeSpan.Zero)
                {
                    span -= split.Span();
                }
                else if (split.fromStart < span)
                {
                    span += split.Span();
                }
            }
            return getDate(start, span);
        }

        public TimeSpan getTimeSpan(DateTime start, DateTime finish)
        {
            return getTimeSpan(start, finish, false);
        }

        /// <summary>
        /// The working time between two dates, negative when finish comes first and signed is set
        /// (its length otherwise).
        /// </summary>
        public TimeSpan getTimeSpan(DateTime start, DateTime finish, bool signed)
        {
            if (finish < start)
            {
                TimeSpan back = getTimeSpan(finish, start, false);
                return signed ? back.Negate() : back;
            }
            // Whole weeks are counted at once, so long spans stay quick.
            int weeks = (int)((finish - start).TotalDays / 7);
            TimeSpan work = TimeSpan.FromTicks(s_Periods.Sum(p => (p[1] - p[0]).Ticks) * 5 * weeks);
            start = start.AddDays(7 * weeks);
            foreach (DateTime day in WorkingDays(start, 1).TakeWhile(d => d < finish))
            {
                foreach (TimeSpan[] period in s_Periods)
                {
                    DateTime from = Max(day + period[0], start);
                    DateTime to = Min(day + period[1], finish);
                    if (to > from)
                    {
                        work += to - from;
                    }
                }
            }
            return work;
        }

        /// <summary>
        /// The working time from start to finish less the splits inside it.
        /// </summary>
        public TimeSpan getDuration(DateTime start, DateTime finish, List<Task.Split> splits)
        {
            TimeSpan span = getTimeSpan(start, finish, true);
            TimeSpan work = span;
            foreach (Task.Split split in splits ?? new List<Task.Split>())
            {
                TimeSpan gap = Min(split.toFinish, span) - split.fromStart;
                if (gap > TimeSpan.Zero)
                {
                    work -= gap;
                }
            }
            return work;
        }

        public MPXDuration getDurationInMinutes(DateTime start, DateTime finish)
        {
            return new MPXDuration(getTimeSpan(start, finish, true).TotalMinutes);
        }

        /// <summary>
        /// The working minutes where the window (start to finish) and the work (workStart to
        /// workFinish) overlap.
        /// </summary>
        public MPXDuration GetIntersectionForWork(DateTime start, DateTime finish, DateTime workStart, DateTime workFinish)
        {
            DateTime from = Max(start, workStart);
            DateTime to = Min(finish, workFinish);
            return new MPXDuration(to > from ? getTimeSpan(from, to, false).TotalMinutes : 0);
        }

        private static DateTime Max(DateTime a, DateTime b)
        {
            return a > b ? a : b;
        }

        private static DateTime Min(DateTime a, DateTime b)
        {
            return a < b ? a : b;
        }

        private static TimeSpan Min(TimeSpan a, TimeSpan b)
        {
            return a < b ? a : b;
        }
    }
}
