using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A resource assigned to a task, with its units, work and cost.
    /// </summary>
    public class ResourceAssignment
    {
        public Task Task { get; set; }
        public Resource Resource { get; set; }
        public decimal AssignmentPeakUnits { get; set; }
        public TaskTPDCollection TPDList { get; set; }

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

        public decimal getACWP(DateTime date)
        {
            throw new NotImplementedException();
        }

        public void SetUnits(decimal units)
        {
            throw new NotImplementedException();
        }

        public bool Remove()
        {
            throw new NotImplementedException();
        }
    }
}
