using System.Collections;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Orders assignments by resource name.
    /// </summary>
    public class ResourceAssignmentComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            throw new System.NotImplementedException();
        }
    }
}
