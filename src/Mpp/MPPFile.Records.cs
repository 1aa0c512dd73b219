using System;
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// The file's document entries (its task blocks) and the record templates tasks are written from.
    /// </summary>
    public partial class MPPFile
    {
        // Every block starts with a header of this size: record count at 8, running offset at 12.
        private const int BlockHeaderSize = 48;

        public Dictionary<string, byte[]> Items = new Dictionary<string, byte[]>();

        private Dictionary<(int, string, string), byte[]> m_DocumentEntries;

        partial void InitRecords()
        {
            // A meta record is 202 bytes; a fixed data record is as long, so the running offset the
            // meta header keeps (grown by 202, or 16 for a null task) points at each task's data record.
            var fixedMeta = new byte[202];
            MPPUtility.setFlag(fixedMeta, 2, 8);
            // Every task starts critical; SetMetaFields clears the bit for a task that is not.
            MPPUtility.setFlag(fixedMeta, 9, 0x40);
            Items["Task_FixedMeta"] = fixedMeta;
            Items["Task_FixedData"] = new byte[202];
            // The second pair: a meta record of unique ID and data offset, a data record of
            // unique ID and Number1-20 (Task.Records.cs).
            Items["Task_Fixed2Meta"] = new byte[8];
            Items["Task_Fixed2Data"] = new byte[168];
            InitTaskBlocks();
        }

        /// <summary>
        /// The blocks of a blank project: in each pair, the meta block's header counts the project
        /// summary task's record and points past its data record, which follows the data block's header.
        /// </summary>
        private void InitTaskBlocks()
        {
            m_DocumentEntries = new Dictionary<(int, string, string), byte[]>();
            foreach (string pair in new[] { "Fixed", "Fixed2" })
            {
                byte[] record = Items["Task_" + pair + "Data"];
                byte[] header = new byte[BlockHeaderSize];
                MPPUtility.setInt(header, 8, 1);
                MPPUtility.setInt(header, 12, BlockHeaderSize + record.Length);
                byte[] meta = (byte[])Items["Task_" + pair + "Meta"].Clone();
                MPPUtility.setInt(meta, 4, BlockHeaderSize);
                SetDocumentEntry(1, "TBkndTask", pair + "Meta", header, meta);
                SetDocumentEntry(1, "TBkndTask", pair + "Data", new byte[BlockHeaderSize], record);
            }
        }

        public byte[] GetDocumentEntry(int block, string entryName, string docName)
        {
            return m_DocumentEntries[(block, entryName, docName)];
        }

        /// <summary>Stores data followed by newData as the entry.</summary>
        public void SetDocumentEntry(int block, string entryName, string docName, byte[] data, byte[] newData)
        {
            var entry = new byte[data.Length + newData.Length];
            Buffer.BlockCopy(data, 0, entry, 0, data.Length);
            Buffer.BlockCopy(newData, 0, entry, data.Length, newData.Length);
            m_DocumentEntries[(block, entryName, docName)] = entry;
        }

        /// <summary>
        /// Rebuilds the task blocks from a blank project's blocks and writes every task's records
        /// into them, the project summary task first, in the order of AllTasks.
        /// </summary>
        public void WriteTaskRecords()
        {
            InitTaskBlocks();
            foreach (Task task in AllTasks)
            {
                task.SetData();
            }
        }
    }
}
