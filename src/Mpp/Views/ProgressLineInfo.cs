using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Where a task's progress line is measured from: the dates of the plan or the baseline the
    /// view relates to, as dates and as metric days, and the point where the bar is drawn.
    /// </summary>
    public class ProgressLineInfo
    {
        private readonly Task m_Task;

        /// <summary>
        /// The start point of the task's bar at the vertical middle of its row, as
        /// Task.GetTaskStartPoint gives it; the progress line points are counted from it.
        /// </summary>
        public MPPPoint Middle;

        public ProgressLineInfo(Task task)
        {
            m_Task = task;
        }

        public MPPDate Start(ViewData.ProgressLineRelation relation)
        {
            return relation == ViewData.ProgressLineRelation.Baseline ? m_Task.BaselineStart : m_Task.Start;
        }

        public MPPDuration Duration(ViewData.ProgressLineRelation relation)
        {
            return relation == ViewData.ProgressLineRelation.Baseline ? m_Task.BaselineDuration : m_Task.Duration;
        }

        public double MetricStart(ViewData.ProgressLineRelation relation)
        {
            return relation == ViewData.ProgressLineRelation.Baseline ? m_Task.Metrics.BaselineStart : m_Task.Metrics.Start;
        }

        public double MetricFinish(ViewData.ProgressLineRelation relation)
        {
            return relation == ViewData.ProgressLineRelation.Baseline ? m_Task.Metrics.BaselineFinish : m_Task.Metrics.Finish;
        }
    }
}
