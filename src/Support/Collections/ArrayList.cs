using System.Collections.Generic;

namespace ValdeTra.Support.Collections
{
    /// <summary>
    /// The library's list of objects: a copy stays of this type, and LINQ sees its items.
    /// </summary>
    public class ArrayList : System.Collections.ArrayList, IEnumerable<object>, ICloneable
    {
        public override object Clone()
        {
            ArrayList copy = new ArrayList();
            copy.AddRange(this);
            return copy;
        }

        IEnumerator<object> IEnumerable<object>.GetEnumerator()
        {
            foreach (object item in this)
            {
                yield return item;
            }
        }
    }
}
