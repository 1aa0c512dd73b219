using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Writes a task's fields into the records of the file's task blocks.
    /// </summary>
    public partial class Task : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        internal void AddTaskFixed2Meta() { throw new NotImplementedException(); }
        internal void AddTaskFixed2Data() { throw new NotImplementedException(); }
        internal void SetFixedField(int field, byte[] record) { throw new NotImplementedException(); }
        internal void SetBaselineFields(byte[] record) { throw new NotImplementedException(); }
        internal void SetMetaCustomFields(byte[] record) { throw new NotImplementedException(); }
    }
}
