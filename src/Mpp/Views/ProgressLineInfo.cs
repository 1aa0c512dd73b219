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

        public MPPPoint Middle;

        public ProgressLineInfo(Task task)
        {
            m_Task = task;
        }

        public MPPDate Start(ViewData.ProgressLineRelation relation)
        {
            throw new NotImplementedException();
        }

        public MPPDuration Duration(ViewData.ProgressLineRelation relation)
        {
            throw new NotImplementedException();
        }

        public double MetricStart(ViewData.ProgressLineRelation relation)
        {
            throw new NotImplementedException();
        }

        public double MetricFinish(ViewData.ProgressLineRelation relation)
        {
            throw new NotImplementedException();
        }
    }
}
