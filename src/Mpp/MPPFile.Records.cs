using System;
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// The file's document entries (its task blocks) and the record templates tasks are written from.
    /// </summary>
    public partial class MPPFile
    {
        public Dictionary<string, byte[]> Items = new Dictionary<string, byte[]>();

        partial void InitRecords()
        {
        }

        public byte[] GetDocumentEntry(int block, string entryName, string docName) { throw new NotImplementedException(); }
        public void SetDocumentEntry(int block, string entryName, string docName, byte[] data, byte[] newData) { throw new NotImplementedException(); }
    }
}
