using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Writes a task's fields into the records of the file's task blocks.
    /// </summary>
    /// <remarks>
    /// One encoding per kind of value: ids, levels, priority and enum codes as int; dates as int
    /// minutes since 0001-01-01 (no date = 0); durations and work as their MppValue (double,
    /// tenths of a minute); costs, percents and numbers as double.
    /// </remarks>
    public partial class Task : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        // The second pair holds Number1-20, in this order, as doubles from offset 8 of its data record.
        private static readonly int[] s_Fixed2Fields = { 87, 88, 89, 90, 91, 302, 303, 304, 305, 306, 307, 308, 309, 310, 311, 312, 313, 314, 315, 316 };

        // Flag1-20, in this order, as bits 0-19 from byte 32 of the meta record.
        private static readonly int[] s_MetaFlagFields = { 72, 73, 74, 75, 76, 77, 78, 79, 80, 81, 292, 293, 294, 295, 296, 297, 298, 299, 300, 301 };

        internal void AddTaskFixed2Meta()
        {
            const string stDocName = "Fixed2Meta";

            byte[] data = ParentFile.GetDocumentEntry(1, "TBkndTask", stDocName);
            byte[] newData = (byte[])ParentFile.Items["Task_" + stDocName].Clone();
            int iOffset = 48;

            // As in the first pair: the first task keeps the blank block's header, every later task
            // counts one more record and moves the running offset past its data record.
            if (UniqueID == 0)
            {
                data = data.AsSpan(0, 48).ToArray();
            }
            else
            {
                iOffset = MPPUtility.getInt(data, 12);
                MPPUtility.IntAdd(data, 8, 1);
                MPPUtility.IntAdd(data, 12, ParentFile.Items["Task_Fixed2Data"].Length);
            }

            MPPUtility.setInt(newData, 0, m_UniqueID);
            MPPUtility.setInt(newData, 4, iOffset);
            ParentFile.SetDocumentEntry(1, "TBkndTask", stDocName, data, newData);
        }

        internal void AddTaskFixed2Data()
        {
            const string stDocName = "Fixed2Data";

            byte[] data = ParentFile.GetDocumentEntry(1, "TBkndTask", stDocName);
            byte[] newData = (byte[])ParentFile.Items["Task_" + stDocName].Clone();

            if (UniqueID == 0)
            {
                data = data.AsSpan(0, 48).ToArray();
            }

            MPPUtility.setInt(newData, 0, m_UniqueID);
            for (int i = 0; i < s_Fixed2Fields.Length; i++)
            {
                object value;
                if (m_FieldValues.TryGetValue(s_Fixed2Fields[i], out value) && value is MPPNumber number)
                {
                    MPPUtility.setDouble(newData, 8 + 8 * i, (double)number.Number);
                }
            }
            ParentFile.SetDocumentEntry(1, "TBkndTask", stDocName, data, newData);
        }

        /// <summary>
        /// Writes one field of the fixed data record at its offset (the layout of the 202-byte record).
        /// </summary>
        internal void SetFixedField(int field, byte[] record)
        {
            switch (field)
            {
                case 86:  MPPUtility.setInt(record, 0, m_UniqueID); break;
                case 23:  MPPUtility.setInt(record, 4, m_ID); break;
                case 35:  SetRecordDate(record, 8, m_Start); break;
                case 41:  SetRecordDate(record, 12, m_ActualStart); break;
                case 37:  SetRecordDate(record, 16, m_EarlyStart); break;
                case 39:  SetRecordDate(record, 20, m_LateStart); break;
                case 36:  SetRecordDate(record, 24, m_Finish); break;
                case 42:  SetRecordDate(record, 28, m_ActualFinish); break;
                case 38:  SetRecordDate(record, 32, m_EarlyFinish); break;
                case 40:  SetRecordDate(record, 36, m_LateFinish); break;
                case 29:  MPPUtility.setDouble(record, 40, m_Duration.MppValue); break;
                case 28:  MPPUtility.setDouble(record, 48, m_ActualDuration.MppValue); break;
                case 31:  MPPUtility.setDouble(record, 56, m_RemainingDuration.MppValue); break;
                case 0:   MPPUtility.setDouble(record, 64, m_Work.MppValue); break;
                case 2:   MPPUtility.setDouble(record, 72, m_ActualWork.MppValue); break;
                case 4:   MPPUtility.setDouble(record, 80, m_RemainingWork.MppValue); break;
                case 93:  SetRecordDate(record, 88, m_Created); break;
                case TASK_PARENT: MPPUtility.setInt(record, 92, m_parent == null ? -1 : m_parent.m_UniqueID); break;
                case 85:  MPPUtility.setInt(record, 96, m_OutlineLevel); break;
                case 128: MPPUtility.setInt(record, 100, (int)m_Type.TaskType); break;
                case 402: MPPUtility.setInt(record, 104, ParentFile.BaseCalendars.IndexOf(m_TaskCalendar)); break;
                case 22:  MPPUtility.setDouble(record, 108, m_TotalSlack.MppValue); break;
                case 17:  MPPUtility.setInt(record, 116, (int)m_ConstraintType.Type); break;
                case 18:  SetRecordDate(record, 120, m_ConstraintDate); break;
                case 8:   MPPUtility.setDouble(record, 124, (double)m_FixedCost.Cost); break;
                case 5:   MPPUtility.setDouble(record, 132, (double)m_Cost.Cost); break;
                case 7:   MPPUtility.setDouble(record, 140, (double)m_ActualCost.Cost); break;
                case 10:  MPPUtility.setDouble(record, 148, (double)m_RemainingCost.Cost); break;
                case 32:  MPPUtility.setDouble(record, 156, (double)m_PercentComplete.Percent); break;
                case 33:  MPPUtility.setDouble(record, 164, (double)m_PercentWorkComplete.Percent); break;
                case 100: SetRecordDate(record, 172, m_Stop); break;
                case 99:  SetRecordDate(record, 176, m_Resume); break;
                case 437: SetRecordDate(record, 180, m_Deadline); break;
                case 25:  MPPUtility.setInt(record, 184, m_Priority); break;
                case 20:  MPPUtility.setDouble(record, 188, m_LevelingDelay.MppValue); break;
            }
        }

        /// <summary>
        /// Writes baseline start, finish, duration, work and cost into the meta record, from byte 48
        /// (clear of its flag bytes and of the TASK_RTF_NOTES byte).
        /// </summary>
        internal void SetBaselineFields(byte[] record)
        {
            SetRecordDate(record, 48, m_BaselineStart);
            SetRecordDate(record, 52, m_BaselineFinish);
            MPPUtility.setDouble(record, 56, m_BaselineDuration.MppValue);
            MPPUtility.setDouble(record, 64, m_BaselineWork.MppValue);
            MPPUtility.setDouble(record, 72, (double)m_BaselineCost.Cost);
        }

        /// <summary>
        /// Sets a bit in the meta record for each custom flag field (Flag1-20) that is Yes.
        /// </summary>
        internal void SetMetaCustomFields(byte[] record)
        {
            for (int i = 0; i < s_MetaFlagFields.Length; i++)
            {
                object value;
                if (m_FieldValues.TryGetValue(s_MetaFlagFields[i], out value) && value is MPPBool flag && flag.Bool)
                {
                    MPPUtility.setFlag(record, 32 + i / 8, 1 << (i % 8));
                }
            }
        }

        private static void SetRecordDate(byte[] record, int offset, MPPDate date)
        {
            MPPUtility.setInt(record, offset, (int)(date.Date.Ticks / TimeSpan.TicksPerMinute));
        }
    }
}
