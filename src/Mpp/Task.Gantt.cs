using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// What a Gantt chart needs of a task: its dates as metric days.
    /// </summary>
    public partial class Task : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        /// <summary>
        /// Midnight of the project start of the task's file: the zero of the metric days. A task
        /// that starts earlier (a manual one) gets negative metrics.
        /// </summary>
        public DateTime EarliestStart
        {
            get { return m_parentfile == null ? DateTime.MinValue : m_parentfile.ProjectHeader.StartDate.Date; }
        }

        /// <summary>
        /// Fills Metrics with the task's dates as days from EarliestStart, NaN where a date is
        /// unset. With updateCompleteThrough, CompleteThrough is first taken again from the
        /// start, duration and percent complete; with withChildren, all subtasks follow.
        /// </summary>
        public void SetMetrics(bool withChildren, bool updateCompleteThrough)
        {
            if (updateCompleteThrough)
            {
                m_CompleteThrough = GetCompleteThrough();
            }
            DateTime earliest = EarliestStart;
            Metrics.Start = MetricDays(m_Start.Date, earliest);
            Metrics.Finish = MetricDays(m_Finish.Date, earliest);
            Metrics.BaselineStart = MetricDays(m_BaselineStart.Date, earliest);
            Metrics.BaselineFinish = MetricDays(m_BaselineFinish.Date, earliest);
            Metrics.Deadline = MetricDays(m_Deadline.Date, earliest);
            Metrics.CompleteThrough = MetricDays(m_CompleteThrough, earliest);
            if (withChildren)
            {
                foreach (Task child in m_children)
                {
                    child.SetMetrics(true, updateCompleteThrough);
                }
            }
        }

        /// <summary>
        /// The date up to which the task is done: the start plus the percent complete of the
        /// duration, on the task's calendar. MinValue when nothing is done or there is no start.
        /// </summary>
        private DateTime GetCompleteThrough()
        {
            if (m_PercentComplete == null || m_PercentComplete.Percent <= 0 || m_Start == null || m_Start.Date == DateTime.MinValue)
            {
                return DateTime.MinValue;
            }
            long done = (long)(m_Duration.Span().Ticks * m_PercentComplete.Percent / 100);
            return GetDateStartingFrom(m_Start.Date, TimeSpan.FromTicks(done));
        }

        private static double MetricDays(DateTime date, DateTime earliest)
        {
            return date == DateTime.MinValue ? double.NaN : (date - earliest).TotalDays;
        }
    }
}
