using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.src.mpp.Agile;
using ValdeTra.Support.Collections;
using ValdeTra.support.SharedMPPFieldTypes;
using Accessor = (System.Func<ValdeTra.Mpp.Task, object> Get, System.Action<ValdeTra.Mpp.Task, object> Set);

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Every task field id the library uses, tied to its value on a Task. Ids with a Task member
    /// of their own read and write it; the rest (Text1-30, Number1-20, Cost1-10, Date1-10,
    /// Duration1-10, Flag1-20, outline codes, the numbered baselines, ...) live in the task's
    /// table of field values, and enterprise custom fields in Task.ECF.
    /// </summary>
    public static class MPPFields
    {
        /// <summary>
        /// Enterprise custom fields take the ids FirstECF to LastECF: the task field prefix
        /// 0x0B400000 with a number from 0x8000 up. The file's Task_Enterprise_Extra_Fields holds
        /// the CustomField of each id.
        /// </summary>
        public const int FirstECF = 0x0B408000;
        public const int LastECF = 0x0B40FFFF;

        private static readonly Dictionary<int, Accessor> s_Named = new Dictionary<int, Accessor>
        {
            { 0, (t => t.Work, (t, v) => t.Work = (MPPWork)v) },
            { 1, (t => t.BaselineWork, (t, v) => t.BaselineWork = (MPPWork)v) },
            { 2, (t => t.ActualWork, (t, v) => t.ActualWork = (MPPWork)v) },
            { 4, (t => t.RemainingWork, (t, v) => t.RemainingWork = (MPPWork)v) },
            { 5, (t => t.Cost, (t, v) => t.Cost = (MPPCost)v) },
            { 6, (t => t.BaselineCost, (t, v) => t.BaselineCost = (MPPCost)v) },
            { 7, (t => t.ActualCost, (t, v) => t.ActualCost = (MPPCost)v) },
            { 8, (t => t.FixedCost, (t, v) => t.FixedCost = (MPPCost)v) },
            { 10, (t => t.RemainingCost, (t, v) => t.RemainingCost = (MPPCost)v) },
            { 14, (t => t.Name, (t, v) => t.Name = (string)v) },
            { 16, (t => t.WBS, null) },
            { 17, (t => t.ConstraintType, (t, v) => t.ConstraintType = (MPPConstraintType)v) },
            { 18, (t => t.ConstraintDate, (t, v) => t.ConstraintDate = (MPPDate)v) },
            { 20, (t => t.LevelingDelay, (t, v) => t.LevelingDelay = (MPPDuration)v) },
            { 21, (t => t.FreeSlack, (t, v) => t.FreeSlack = (MPPDuration)v) },
            { 22, (t => t.TotalSlack, (t, v) => t.TotalSlack = (MPPDuration)v) },
            { 23, (t => t.ID, (t, v) => t.ID = (int)v) },
            { 24, (t => t.Milestone, (t, v) => t.Milestone = (MPPBool)v) },
            { 25, (t => t.Priority, (t, v) => t.Priority = (int)v) },
            { 27, (t => t.BaselineDuration, (t, v) => t.BaselineDuration = (MPPDuration)v) },
            { 28, (t => t.ActualDuration, (t, v) => t.ActualDuration = (MPPDuration)v) },
            { 29, (t => t.Duration, (t, v) => t.Duration = (MPPDuration)v) },
            { 31, (t => t.RemainingDuration, (t, v) => t.RemainingDuration = (MPPDuration)v) },
            { 32, (t => t.PercentComplete, (t, v) => t.PercentComplete = (MPPPercent)v) },
            { 33, (t => t.PercentWorkComplete, (t, v) => t.PercentWorkComplete = (MPPPercent)v) },
            { 35, (t => t.Start, (t, v) => t.Start = (MPPDate)v) },
            { 36, (t => t.Finish, (t, v) => t.Finish = (MPPDate)v) },
            { 37, (t => t.EarlyStart, (t, v) => t.EarlyStart = (MPPDate)v) },
            { 38, (t => t.EarlyFinish, (t, v) => t.EarlyFinish = (MPPDate)v) },
            { 39, (t => t.LateStart, (t, v) => t.LateStart = (MPPDate)v) },
            { 40, (t => t.LateFinish, (t, v) => t.LateFinish = (MPPDate)v) },
            { 41, (t => t.ActualStart, (t, v) => t.ActualStart = (MPPDate)v) },
            { 42, (t => t.ActualFinish, (t, v) => t.ActualFinish = (MPPDate)v) },
            { 43, (t => t.BaselineStart, (t, v) => t.BaselineStart = (MPPDate)v) },
            { 44, (t => t.BaselineFinish, (t, v) => t.BaselineFinish = (MPPDate)v) },
            { 47, (t => t.Predecessors, (t, v) => (t.m_Predecessors = ((MPPRelationList)v).GetListAsRelation()).ForEach(r => r.ParentTask = t)) },
            { 48, (t => t.Successors, (t, v) => (t.m_Successors = ((MPPRelationList)v).GetListAsRelation()).ForEach(r => r.ParentTask = t)) },
            { 49, (t => t.ResourceNames, (t, v) => t.m_ResourceNames = (MPPTextList)v) },
            { 82, (t => t.Rollup, (t, v) => t.Rollup = (MPPBool)v) },
            { 85, (t => t.OutlineLevel, (t, v) => t.OutlineLevel = (int)v) },
            { 86, (t => t.UniqueID, (t, v) => t.UniqueID = (int)v) },
            { 93, (t => t.Created, (t, v) => t.Created = (MPPDate)v) },
            { Task.TASK_RTF_NOTES, (t => t.NotesText, SetNotes) },
            { 99, (t => t.Resume, (t, v) => t.Resume = (MPPDate)v) },
            { 100, (t => t.Stop, (t, v) => t.Stop = (MPPDate)v) },
            { 109, (t => t.HideBar, (t, v) => t.HideBar = (MPPBool)v) },
            { 112, (t => t.Contact, (t, v) => t.Contact = (string)v) },
            { 128, (t => t.Type, (t, v) => t.Type = (MPPTaskType)v) },
            { Task.TASK_HYPERLINK, (t => t.Hyperlink, (t, v) => t.Hyperlink = (string)v) },
            { 218, (t => t.HyperlinkAddress, (t, v) => t.HyperlinkAddress = (string)v) },
            { 219, (t => t.HyperlinkSubAddress, (t, v) => t.HyperlinkSubAddress = (string)v) },
            { 399, (t => t.IgnoreResourceCalendar, (t, v) => t.IgnoreResourceCalendar = (MPPBool)v) },
            // The calendar by name, as SetField takes it; no task calendar reads null.
            { 402, (t => t.TaskCalendar?.Name, (t, v) => t.TaskCalendar = t.ParentFile.BaseCalendars.FirstOrDefault(c => string.Equals(c.Name, (string)v, StringComparison.OrdinalIgnoreCase))) },
            { 437, (t => t.Deadline, (t, v) => t.Deadline = (MPPDate)v) },
            { 1119, (t => t.PhysicalPercentComplete, (t, v) => t.PhysicalPercentComplete = (MPPPercent)v) },
            { 1122, (t => t.EarnedValueMethod, (t, v) => t.EarnedValueMethod = (MPPEarnedValueMethod)v) },
            { 1279, (t => t.Active, (t, v) => t.Active = (MPPBool)v) },
            { 1280, (t => t.TaskMode, (t, v) => t.TaskMode = (MPPTaskMode)v) },
            { 1283, (t => t.ScheduledStart, (t, v) => t.ScheduledStart = (MPPDate)v) },
            { 1284, (t => t.ScheduledFinish, (t, v) => t.ScheduledFinish = (MPPDate)v) },
            { 1407, (t => t.BoardStatus, (t, v) => t.BoardStatus = (BoardColumn)v) },
            { 1408, (t => t.Agile, (t, v) => t.Agile = (MPPBool)v) },
            { 1409, (t => t.Sprint, (t, v) => t.Sprint = (Sprint)v) },
            { 0x7001, (t => t.Collapsed, (t, v) => t.Collapsed = (bool)v) }
        };

        public static object GetTaskPropertyValue(int field, Task task)
        {
            field = Canonical(field);
            Accessor named;
            if (s_Named.TryGetValue(field, out named))
            {
                return named.Get(task);
            }
            if (IsECF(field))
            {
                return task.ECF?[field];
            }
            // Unset flags and dates of the table read as No and as no date.
            switch (GetFieldType.Task(field))
            {
                case MPPFieldType.MPPBool:
                    return task.GetFlag(field);
                case MPPFieldType.MPPDate:
                    return task.GetDate(field);
            }
            object value;
            task.m_FieldValues.TryGetValue(field, out value);
            return value;
        }

        /// <summary>
        /// Sets the field of task to value; a typed value is stored as a copy of its own, so that
        /// a task cloned through here shares no value with its source.
        /// </summary>
        public static void SetTaskPropertyValue(int field, Task task, object value)
        {
            field = Canonical(field);
            if (value is MPPField typed)
            {
                value = typed.Copy();
            }
            Accessor named;
            if (s_Named.TryGetValue(field, out named))
            {
                named.Set?.Invoke(task, value);
            }
            else if (IsECF(field))
            {
                if (task.ECF == null)
                {
                    task.ECF = new SortedList();
                }
                task.ECF[field] = value;
            }
            else if (value == null)
            {
                task.m_FieldValues.Remove(field);
            }
            else
            {
                task.m_FieldValues[field] = value;
            }
        }

        public static bool IsECF(int field)
        {
            return field >= FirstECF && field <= LastECF;
        }

        /// <summary>
        /// The id of Start of baseline 1 to 10; its Finish, Cost, Work and Duration follow at +1,
        /// +2, +3 and +5.
        /// </summary>
        internal static int BaselineStart(int baseline)
        {
            return baseline <= 5 ? 482 + 11 * (baseline - 1) : 544 + 11 * (baseline - 6);
        }

        /// <summary>
        /// The estimated baseline fields (1299 to 1331: start, finish and duration of Baseline and
        /// of baselines 1 to 10) show the baseline's own values, as the bar styles draw them.
        /// </summary>
        internal static int Canonical(int field)
        {
            if (field < 1299 || field > 1331)
            {
                return field;
            }
            int baseline = (field - 1299) / 3;
            int part = (field - 1299) % 3;
            if (baseline == 0)
            {
                return new[] { 43, 44, 27 }[part];
            }
            return BaselineStart(baseline) + new[] { 0, 1, 5 }[part];
        }

        private static void SetNotes(Task task, object value)
        {
            MPPNote note = value == null ? null : new MPPNote((string)value);
            task.m_Notes = note?.RTFText;
            task.m_notestext = note?.PlainText;
        }
    }
}
