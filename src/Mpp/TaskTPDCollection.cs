
namespace ValdeTra.Mpp
{
    using System;
    using System.Globalization;


    /// <summary>
    /// This collection groups all <see cref="TPD"/> for a task.
    /// </summary>
    public class TaskTPDCollection : TPDCollection
    {
        private Task m_ParentTask;


        /// <summary>
        /// Public Constructor
        /// </summary>
        /// <param name="_task"> The task that belongs to this collection.</param>
        public TaskTPDCollection(Task _task)
        {
            m_ParentTask = _task;
        }

        /// <summary>
        /// Clear all <see cref="TPD"/> in the collection.
        /// </summary>
        public void ClearAll()
        {
            Clear();
        }

        internal Task ParentTask { get { return m_ParentTask; } }

        /// <summary>
        /// Calculates the duration for the specified time interval.
        /// </summary>
        /// <param name="_start">The start date.</param>
        /// <param name="_finish">The finnish date.</param>
        /// <returns>The calculated <see cref="MPXDuration"/>,</returns>
        public MPXDuration GetDurationForInterval(DateTime _start, DateTime _finish, bool substractSplits = false)
        {
            double duration = 0;

            // Only periods that strictly overlap the window count; a period that ends at the
            // window start or begins at its finish adds nothing.
            foreach (TPD data in this)
            {
                if (data.Finish.Ticks > _start.Ticks)
                {
                    if (data.Start.Ticks < _finish.Ticks)
                    {
                        // Working time in the window is scaled by the period's peak. 8h in the
                        // window at a peak of 0.5 adds 4h.
                        duration += data.Calendar.GetIntersectionForWork(_start, _finish, data.Start, data.Finish).Duration * data.Peak;
                        // Split gaps are subtracted where they lie in both the window and the
                        // period, with that period's calendar and peak.
                        if (substractSplits && m_ParentTask != null)
                        {
                            foreach (Task.Split split in m_ParentTask.m_splits)
                            {
                                var splitStart = data.Calendar.getDate(m_ParentTask.Start, split.fromStart);
                                var splitFinish = data.Calendar.getDate(m_ParentTask.Start, split.toFinish);
                                duration -= data.Calendar.GetIntersectionForWork(_start > data.Start ? _start : data.Start, _finish < data.Finish ? _finish : data.Finish, splitStart, splitFinish).Duration * data.Peak;
                            }
                        }
                    }
                }
            }
            return new MPXDuration(duration);
        }

        public MPXDuration GetActualDurationForInterval(DateTime _start, DateTime _finish, bool substractSplits = false) {
            var actualWork = new MPPWork(ParentTask.ParentFile, ParentTask.ActualWork);
            // The actual work is converted to hours before its span is laid onto the task calendar
            // from the start, honouring splits, to find where the actual work ends.
            actualWork.ChangeUnits(TimeUnitsEnum.HOURS);
            var calendar = ParentTask.GetCalendar(false, false);
            var actualFinish = calendar.getDate(ParentTask.Start, actualWork.Span(), ParentTask.m_splits);
            // Unlike GetDurationForInterval, no peak is applied; this is plain calendar working
            // time between the start and that point.
            double duration
                = calendar.GetIntersectionForWork(_start, _finish, ParentTask.Start, actualFinish).Duration;
            if (substractSplits) {
                foreach (Task.Split split in m_ParentTask.m_splits) {
                    var splitStart = calendar.getDate(m_ParentTask.Start, split.fromStart);
                    var splitFinish = calendar.getDate(m_ParentTask.Start, split.toFinish);
                    duration -= calendar.GetIntersectionForWork(_start, _finish < actualFinish ? _finish : actualFinish, splitStart, splitFinish).Duration;
                }
            }
            return new MPXDuration(duration);
        }
    }
}
