using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A resource assigned to a task, with its units, work and cost. An assignment without a
    /// resource stands for the task's unassigned work.
    /// </summary>
    public class ResourceAssignment
    {
        public Task Task { get; set; }
        public Resource Resource { get; set; }
        /// <summary>The units as a fraction: 1 = full time (work) or one unit (material, cost).</summary>
        public decimal AssignmentPeakUnits { get; set; }
        public TaskTPDCollection TPDList { get; set; }
        public MPPWork Work { get; set; } = new MPPWork(null, 0, 0M, TimeUnitsEnum.HOURS);
        public MPPCost Cost { get; set; } = new MPPCost(null, 0M);

        public string ResourceName
        {
            get { return Resource?.Name; }
        }

        public int ResourceUniqueID
        {
            get { return Resource == null ? -1 : Resource.UniqueID; }
        }

        public bool isAssigned
        {
            get { return Resource != null; }
        }

        internal bool isWork
        {
            get { return Resource != null && Resource.Type.ResourceType == MPPResourceTypeEnum.WORK; }
        }

        /// <summary>
        /// The actual cost at date: the cost in the share the task's status percent gives, the
        /// same share as the task's fixed cost.
        /// </summary>
        public decimal getACWP(DateTime date)
        {
            return Task == null ? 0M : Cost.Cost * Task.GetStatusPercent(date);
        }

        /// <param name="units">100 = full time, or one unit of a material or cost.</param>
        public void SetUnits(decimal units)
        {
            AssignmentPeakUnits = units / 100;
        }

        /// <summary>
        /// Detaches the assignment from its task; true when it was on the task.
        /// </summary>
        public bool Remove()
        {
            if (Task == null || !Task.m_assignments.Contains(this))
            {
                return false;
            }
            Task.m_assignments.Remove(this);
            Task = null;
            return true;
        }
    }
}
