using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A task's field values as text.
    /// </summary>
    public partial class Task : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        public string GetTaskFieldText(int field, int dateFormat, Lang lang) { throw new NotImplementedException(); }
    }
}
