using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A task's assignments, work, cost and remaining-task counts.
    /// </summary>
    public partial class Task : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        public bool Unassigned { get { throw new NotImplementedException(); } }
        internal bool hasWork { get { throw new NotImplementedException(); } }
        internal void SetPeak() { throw new NotImplementedException(); }
        internal bool SetWork(MPPWork oldWork, MPPWork newWork) { throw new NotImplementedException(); }
        internal void SetAssignments() { throw new NotImplementedException(); }
        internal void SetWorkCost() { throw new NotImplementedException(); }
        internal ResourceAssignment CreateAssignment(Resource resource, decimal units) { throw new NotImplementedException(); }
        internal Resource CreateResource(string name, bool isWork, string materialLabel) { throw new NotImplementedException(); }
        internal DateTime getFinishWork(DateTime start, TimeSpan work) { throw new NotImplementedException(); }
        internal DateTime getFinishWorkUnassigned(DateTime start, TimeSpan work) { throw new NotImplementedException(); }
        public int GetRemainingTasks(DateTime date) { throw new NotImplementedException(); }
        public int GetActualRemainingTasks(DateTime date) { throw new NotImplementedException(); }
        internal void SetBaselineTPD() { throw new NotImplementedException(); }
    }
}
