using System;
using System.Collections;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Orders assignments by resource name; an assignment without a resource comes first.
    /// </summary>
    public class ResourceAssignmentComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            return string.Compare(((ResourceAssignment)x).ResourceName, ((ResourceAssignment)y).ResourceName, StringComparison.CurrentCulture);
        }
    }
}
