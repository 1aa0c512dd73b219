using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// The calendar arithmetic of a task and the helpers that keep its dates and duration in step.
    /// </summary>
    public partial class Task : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        /// <summary>
        /// The calendar the task is scheduled on: its own calendar, else the project calendar.
        /// Lags (forLag) always run on the project calendar. The library keeps no resource
        /// calendars, so withResources gives the same calendar.
        /// </summary>
        public MPXCalendar GetCalendar(bool withResources = false, bool forLag = false)
        {
            return (forLag ? null : m_TaskCalendar) ?? m_parentfile.GetProjectCalendar();
        }

        /// <summary>
        /// The date span after date (before it when negative): clock time when elapsed, else
        /// working time on the calendar. With exact the span is the task's own duration: clock
        /// time when that is in elapsed units, else work that its splits interrupt; a lag after a
        /// predecessor (not exact) is not.
        /// </summary>
        internal DateTime getDate(MPXCalendar calendar, DateTime date, TimeSpan span, bool elapsed, bool exact = false)
        {
            return elapsed || (exact && m_Duration.IsElapsed()) ? date + span : calendar.getDate(date, span, exact ? m_splits : null);
        }

        /// <summary>
        /// The date a lag after date (before it when direction is negative); an elapsed lag is
        /// clock time.
        /// </summary>
        internal DateTime getDate(MPXCalendar calendar, DateTime date, MPPDuration lag, int direction)
        {
            TimeSpan span = lag.Span();
            return getDate(calendar, date, direction < 0 ? span.Negate() : span, lag.IsElapsed());
        }

        /// <summary>
        /// The date span of the task's working time after date; the task's splits lengthen it.
        /// </summary>
        public DateTime GetDateStartingFrom(DateTime date, TimeSpan span)
        {
            return getDate(GetCalendar(), date, span, false, true);
        }

        /// <summary>
        /// A copy of the duration, as it was before an edit.
        /// </summary>
        public MPPDuration GetDuration()
        {
            return new MPPDuration(m_parentfile, m_Duration);
        }

        /// <summary>
        /// The working time from the start to date, less the splits (clock time for an elapsed
        /// duration), in the units of the duration.
        /// </summary>
        public MPPDuration GetDurationTo(DateTime date)
        {
            TimeSpan span = m_Duration.IsElapsed() ? date - m_Start.Date : GetCalendar().getDuration(m_Start.Date, date, m_splits);
            MPPDuration duration = new MPPDuration(m_parentfile, span);
            duration.ChangeUnits(m_Duration.Type);
            return duration;
        }

        /// <summary>
        /// The nearest manually scheduled summary above the task, or null.
        /// </summary>
        public Task GetManualParent()
        {
            Task parent = m_parent;
            while (parent != null && !parent.IsManual)
            {
                parent = parent.m_parent;
            }
            return parent;
        }

        /// <summary>
        /// The duration taken again from the start and finish, keeping its units and estimate.
        /// </summary>
        internal void SetDuration()
        {
            MPPDuration duration = GetDurationTo(m_Finish.Date);
            duration.Estimated = m_Duration.Estimated;
            m_Duration = duration;
        }

        /// <summary>
        /// The start taken again from the finish and the duration.
        /// </summary>
        internal void SetStart()
        {
            m_Start.Date = GetDateStartingFrom(m_Finish.Date, m_Duration.Span().Negate());
        }

        /// <summary>
        /// The finish taken again from the start and the duration (the work, when fromWork).
        /// </summary>
        internal void SetFinish(bool fromWork)
        {
            m_Finish.Date = fromWork ? getFinishWork(m_Start.Date, m_Work.Span()) : GetDateStartingFrom(m_Start.Date, m_Duration.Span());
        }

        /// <summary>
        /// Before a manual task's start or finish is set by hand: scheduled dates still shared
        /// with the start and finish (as an automatic task has them) get their own objects, so
        /// that later changes of the start and finish leave them alone.
        /// </summary>
        internal void SetScheduled()
        {
            if (ReferenceEquals(m_ScheduledStart, m_Start))
            {
                m_ScheduledStart = new MPPDate(m_parentfile, m_Start.Date);
            }
            if (ReferenceEquals(m_ScheduledFinish, m_Finish))
            {
                m_ScheduledFinish = new MPPDate(m_parentfile, m_Finish.Date);
            }
        }

        /// <summary>
        /// Whether a typed start (isStart) or finish can be used: a date at least a week inside
        /// DateTime's range, so the calendar can move it to a working day and schedule from it.
        /// </summary>
        internal bool CheckDate(DateTime date, bool isStart)
        {
            return date > DateTime.MinValue.AddDays(7) && date < DateTime.MaxValue.AddDays(-7);
        }
    }
}
