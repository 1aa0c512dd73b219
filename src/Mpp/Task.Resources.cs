using System;
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A task's assignments, work, cost, timephased data and remaining-task counts.
    /// </summary>
    public partial class Task : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        /// <summary>
        /// No assignment names a resource: the task's work and timephased data are its own.
        /// </summary>
        public bool Unassigned
        {
            get { return !m_assignments.Cast<ResourceAssignment>().Any(ra => ra.isAssigned && ra.Task != null); }
        }

        /// <summary>A work resource is assigned, so the task's work is the work of its assignments.</summary>
        internal bool hasWork
        {
            get { return m_assignments.Cast<ResourceAssignment>().Any(ra => ra.isWork); }
        }

        /// <summary>
        /// After the duration changed: a fixed-work task keeps its work, so its units follow;
        /// other tasks keep their units and their work follows.
        /// </summary>
        internal void SetPeak()
        {
            if (IsFixedWork && m_Work.MppValue > 0 && m_Duration.MppValue > 0)
            {
                ScaleUnits(m_Work.MppValue / m_Duration.MppValue);
            }
            SetAssignments();
            SetWorkCost();
        }

        /// <summary>
        /// New work on a task with work resources: a fixed-duration task keeps its dates and its
        /// units take up the work; other types keep their units and the finish moves.
        /// </summary>
        internal bool SetWork(MPPWork oldWork, MPPWork newWork)
        {
            if (IsFixedDuration)
            {
                if (m_Duration.MppValue > 0)
                {
                    ScaleUnits(newWork.MppValue / m_Duration.MppValue);
                }
            }
            else
            {
                m_Finish.Date = getFinishWork(m_Start.Date, newWork.Span());
                SetDuration();
            }
            SetAssignments();
            SetWorkCost();
            return true;
        }

        /// <summary>
        /// Lays the timephased data of the task and of each assignment on the task calendar from
        /// the task's dates (split gaps are taken out where the data is read) and sets each work
        /// assignment's work: the task's working time at its units.
        /// </summary>
        internal void SetAssignments()
        {
            MPXCalendar calendar = GetCalendar(false, false);
            m_TPDList.Clear();
            // A summary's work is its subtasks'; its own data would count it twice.
            if (!IsSummary)
            {
                double peak = !Unassigned ? (double)WorkUnits() : m_Duration.MppValue > 0 ? m_Work.MppValue / m_Duration.MppValue : 0;
                m_TPDList.Add(NewTPD(calendar, peak));
            }
            foreach (ResourceAssignment ra in m_assignments)
            {
                if (!ra.isAssigned)
                {
                    continue;
                }
                // The assignment's units scale its data where it is read (GetCumulativeWork).
                ra.TPDList.Clear();
                ra.TPDList.Add(NewTPD(calendar, 1));
                if (ra.isWork)
                {
                    ra.Work = NewWork(m_Duration.MppValue * (double)ra.AssignmentPeakUnits);
                }
            }
        }

        /// <summary>
        /// Work is the work of the work assignments (an unassigned task keeps its own); cost is
        /// hours times rate for work resources, amount times rate for materials, the amount of
        /// cost resources, plus the fixed cost. A summary adds the work and cost of its subtasks.
        /// </summary>
        internal void SetWorkCost()
        {
            List<ResourceAssignment> assignments = ResourceAssignments.Where(ra => ra.isAssigned).ToList();
            double work = assignments.Where(ra => ra.isWork).Sum(ra => ra.Work.MppValue);
            decimal cost = m_FixedCost.Cost;
            foreach (ResourceAssignment ra in assignments)
            {
                ra.Cost = new MPPCost(m_parentfile, AssignmentCost(ra));
                cost += ra.Cost.Cost;
            }
            if (IsSummary)
            {
                work += m_children.Sum(t => t.m_Work.MppValue);
                cost += m_children.Sum(t => t.m_Cost.Cost);
                m_ActualWork = NewWork(m_children.Sum(t => t.m_ActualWork.MppValue));
            }
            else if (assignments.Count == 0)
            {
                work = m_Work.MppValue;
            }
            // An unchanged work keeps the units it was entered in.
            if (work != m_Work.MppValue)
            {
                m_Work = NewWork(work);
            }
            m_RemainingWork = NewWork(Math.Max(0, m_Work.MppValue - m_ActualWork.MppValue));
            m_Cost = new MPPCost(m_parentfile, cost);
            // The cost of the part done (a summary's is its subtasks'); the rest remains.
            decimal actualCost = IsSummary ? m_children.Sum(t => t.m_ActualCost.Cost) : cost * m_PercentComplete.Percent / 100;
            m_ActualCost = new MPPCost(m_parentfile, actualCost);
            m_RemainingCost = new MPPCost(m_parentfile, cost - actualCost);
        }

        /// <param name="units">100 = full time; -1 with no resource makes the placeholder that
        /// stands for an unassigned task.</param>
        internal ResourceAssignment CreateAssignment(Resource resource, decimal units)
        {
            ResourceAssignment ra = new ResourceAssignment { Task = this, Resource = resource, TPDList = new TaskTPDCollection(this) };
            if (resource != null)
            {
                ra.SetUnits(units);
            }
            m_assignments.Add(ra);
            return ra;
        }

        /// <summary>
        /// Adds a resource of that name to the file: work, or a material whose amounts carry
        /// materialLabel. Its initials are its first letter.
        /// </summary>
        internal Resource CreateResource(string name, bool isWork, string materialLabel)
        {
            Dictionary<string, Resource> resources = m_parentfile.AllResourcesMerged;
            int id = resources.Values.Select(r => r.UniqueID).DefaultIfEmpty(0).Max() + 1;
            Resource res = new Resource
            {
                ParentFile = m_parentfile,
                UniqueID = id,
                Name = name,
                Type = new MPPResourceType(isWork ? MPPResourceTypeEnum.WORK : MPPResourceTypeEnum.MATERIAL),
                MaterialLabel = isWork ? "" : materialLabel ?? "",
                Initials = name.Substring(0, 1)
            };
            resources[name] = res;
            return res;
        }

        /// <summary>The finish of work started at start, done at the units of the work resources.</summary>
        internal DateTime getFinishWork(DateTime start, TimeSpan work)
        {
            decimal units = WorkUnits();
            return getFinishWorkUnassigned(start, units > 0 ? TimeSpan.FromTicks((long)(work.Ticks / units)) : work);
        }

        /// <summary>The finish of work started at start, done full time around the splits.</summary>
        internal DateTime getFinishWorkUnassigned(DateTime start, TimeSpan work)
        {
            return GetCalendar(false, false).getDate(start, work, m_splits);
        }

        /// <summary>
        /// As GetBaselineRemainingTasks, by the finish: a leaf counts itself until its finish
        /// day, a summary its subtasks that finish after date's day.
        /// </summary>
        public int GetRemainingTasks(DateTime date)
        {
            return CountRemainingTasks(date, task => task.m_Finish.Date);
        }

        /// <summary>As GetRemainingTasks, by the actual finish; a task without one remains.</summary>
        public int GetActualRemainingTasks(DateTime date)
        {
            return CountRemainingTasks(date, task => task.m_ActualFinish.Date == DateTime.MinValue ? DateTime.MaxValue : task.m_ActualFinish.Date);
        }

        /// <summary>
        /// The baseline work spread evenly from the baseline start to the baseline finish.
        /// </summary>
        internal void SetBaselineTPD()
        {
            m_Baseline_TPDList.Clear();
            if (hasBaselineStart && hasBaselineFinish)
            {
                double peak = hasBaselineDuration ? m_BaselineWork.MppValue / m_BaselineDuration.MppValue : 0;
                m_Baseline_TPDList.Add(new TPD { Start = m_BaselineStart, Finish = m_BaselineFinish, Peak = peak, Calendar = GetCalendar(false, false) });
            }
        }

        /// <summary>The share of the task's cost earned at date (getStatusPercent).</summary>
        internal decimal GetStatusPercent(DateTime date)
        {
            return getStatusPercent(date);
        }

        private int CountRemainingTasks(DateTime date, Func<Task, DateTime> finish)
        {
            IEnumerable<Task> tasks = m_children.Count == 0 ? new[] { this } : GetAllChildren();
            return tasks.Count(task => finish(task).Date > date.Date);
        }

        private decimal WorkUnits()
        {
            return m_assignments.Cast<ResourceAssignment>().Where(ra => ra.isWork).Sum(ra => ra.AssignmentPeakUnits);
        }

        /// <summary>Scales the work units so that together they come to units.</summary>
        private void ScaleUnits(double units)
        {
            decimal old = WorkUnits();
            if (old > 0)
            {
                foreach (ResourceAssignment ra in m_assignments.Cast<ResourceAssignment>().Where(ra => ra.isWork))
                {
                    ra.AssignmentPeakUnits *= (decimal)units / old;
                }
            }
        }

        private TPD NewTPD(MPXCalendar calendar, double peak)
        {
            return new TPD { Start = m_Start, Finish = m_Finish, Peak = peak, Calendar = calendar };
        }

        private MPPWork NewWork(double mppValue)
        {
            return new MPPWork(m_parentfile, TimeSpan.FromMinutes(mppValue / 10));
        }

        private static decimal AssignmentCost(ResourceAssignment ra)
        {
            switch (ra.Resource.Type.ResourceType)
            {
                case MPPResourceTypeEnum.WORK:
                    return (decimal)(ra.Work.MppValue / 600) * ra.Resource.StandardRate;
                case MPPResourceTypeEnum.MATERIAL:
                    return ra.AssignmentPeakUnits * ra.Resource.StandardRate;
                default:
                    return ra.AssignmentPeakUnits;
            }
        }
    }
}
