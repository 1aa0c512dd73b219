/*
 * Holds the stored state of one scheduled task and the properties that expose it: its place in the
 * task tree, its identity, and its typed schedule values (dates, durations, work, cost and
 * percent), each kept in its own wrapper object. Numbered custom fields such as Flag1-20, Start1-9
 * and the numbered baselines have no fields of their own. Their getters look them up by id in
 * m_FieldValues through GetDate and GetFlag, which create and store an empty value on first read.
 * The State region derives yes/no tests from these fields. The scheduling and Gantt methods of the
 * class read and write the same fields, both directly and through the properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.src.mpp.Agile;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// The stored fields of a task and the properties that read and write them.
    /// </summary>
    public partial class Task : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        #region Field ids of the variable data

        /// <summary>
        /// Ids 0x7002 to 0x7007 (28674 to 28679) sit far above the ids that the numbered-field
        /// getters below pass to GetDate and GetFlag, the largest of which is 589, so the two sets
        /// do not overlap.
        /// </summary>
        internal const int TASK_HYPERLINK = 217;
        internal const int TASK_RTF_NOTES = 94;
        internal const int TASK_PARENT = 0x7002;
        internal const int TASK_RECURRING = 0x7003;
        internal const int TASK_SUBPROJECT = 0x7004;
        internal const int TASK_SUBPROJECT_START = 0x7005;
        internal const int TASK_SUBPROJECT_FINISH = 0x7006;
        internal const int TASK_SUBPROJECT_ID = 0x7007;

        #endregion

        #region Fields

        /// <summary>
        /// Both are static, so each is shared by every Task instance rather than kept per task.
        /// Neither has an initializer here, so both stay null until assigned.
        /// </summary>
        private static Dictionary<TaskTimephasedFields, GetTimephasedFloatValueDelegate> m_TimephasedFloatValues;
        private static List<int> varFields;

        /// <summary>
        /// EarliestStart falls back to DateTime.MinValue when this is null. GetDate and GetFlag
        /// pass the current value to the empty wrappers they create.
        /// </summary>
        internal MPPFile m_parentfile;
        /// <summary>
        /// CalculateSummaryPDM climbs through this link to recalculate ancestors and skips the
        /// climb when the parent is this task itself. The placeholder branches of SetEarlyDatesPDM
        /// treat a parent with ID 0 as the project level and use the project start instead of its
        /// early start.
        /// </summary>
        internal Task m_parent;
        /// <summary>
        /// There is no initializer. ChildTaskCount, SetMetrics and CalculateSummaryPDM read this
        /// list without a null check, so it must be assigned before any of them runs on this task.
        /// </summary>
        internal List<Task> m_children;
        /// <summary>
        /// This list is untyped. ResourceAssignments casts every element to ResourceAssignment, so
        /// any other kind of object here makes that getter throw InvalidCastException.
        /// </summary>
        internal ArrayList m_assignments;

        internal int m_ID;
        internal int m_UniqueID;
        internal string m_Name;
        internal int m_OutlineLevel;
        internal int m_OutlineLevelOriginal;
        internal string m_OutlineNumber = "";
        /// <summary>
        /// SetEarlyDatesPDM and SetEarlyDatesPDM_ALAP return at once for a task with this set and
        /// leave its dates as they are. No public setter exists, only the IsNull getter.
        /// </summary>
        internal bool m_isnull;
        internal bool m_islast;
        internal bool m_collapsed;
        internal int m_height;
        internal Hashtable m_styles;
        internal string m_Notes;
        internal string m_notestext;
        /// <summary>
        /// A task whose priority is never assigned keeps 500.
        /// </summary>
        internal int m_Priority = 500;
        internal int m_Standard;

        /// <summary>
        /// C# field initializers cannot read instance fields, so these defaults are built with a
        /// null file. The wrappers that GetDate and GetFlag create later get m_parentfile instead.
        /// </summary>
        internal MPPTaskType m_Type = new MPPTaskType(null, MPPTaskTypeEnum.FIXED_UNITS);
        internal MPPTaskMode m_TaskMode = new MPPTaskMode(null, MPPTaskModeEnum.AUTO_SCHEDULED);
        internal MPPStatus m_Status = new MPPStatus(null);
        internal MPPDate m_Created = new MPPDate(null, DateTime.MinValue);

        internal MPPBool m_Summary = new MPPBool(null, false);
        internal MPPBool m_Milestone = new MPPBool(null, false);
        internal MPPBool m_Critical = new MPPBool(null, false);
        internal MPPBool m_Estimated = new MPPBool(null, false);
        internal MPPBool m_HideBar = new MPPBool(null, false);
        internal MPPBool m_Rollup = new MPPBool(null, false);
        internal MPPBool m_Marked = new MPPBool(null, false);
        internal MPPBool m_Recurring = new MPPBool(null, false);
        internal MPPBool m_ExternalTask = new MPPBool(null, false);
        internal MPPBool m_IgnoreResourceCalendar = new MPPBool(null, false);
        internal MPPBool m_Agile = new MPPBool(null, false);
        /// <summary>
        /// Active is the only flag in this group that starts as true. All the others start as No.
        /// </summary>
        internal MPPBool m_Active = new MPPBool(null, true);
        /// <summary>
        /// DateTime.MinValue stands for no date throughout. MetricDays turns it into NaN, the
        /// hasBaseline tests read it as unset, and the summary roll-up skips children whose early
        /// dates hold it.
        /// </summary>
        internal MPPDate m_Start = new MPPDate(null, DateTime.MinValue);
        internal MPPDate m_Finish = new MPPDate(null, DateTime.MinValue);
        internal MPPDate m_EarlyStart = new MPPDate(null, DateTime.MinValue);
        internal MPPDate m_EarlyFinish = new MPPDate(null, DateTime.MinValue);
        internal MPPDate m_LateStart = new MPPDate(null, DateTime.MinValue);
        internal MPPDate m_LateFinish = new MPPDate(null, DateTime.MinValue);
        internal MPPDate m_ActualStart = new MPPDate(null, DateTime.MinValue);
        internal MPPDate m_ActualFinish = new MPPDate(null, DateTime.MinValue);
        internal MPPDate m_ScheduledStart = new MPPDate(null, DateTime.MinValue);
        internal MPPDate m_ScheduledFinish = new MPPDate(null, DateTime.MinValue);
        internal MPPDate m_Stop = new MPPDate(null, DateTime.MinValue);
        internal MPPDate m_Resume = new MPPDate(null, DateTime.MinValue);
        internal MPPDate m_ConstraintDate = new MPPDate(null, DateTime.MinValue);
        internal MPPDate m_Deadline = new MPPDate(null, DateTime.MinValue);
        internal MPPDate m_BaselineStart = new MPPDate(null, DateTime.MinValue);
        internal MPPDate m_BaselineFinish = new MPPDate(null, DateTime.MinValue);
        internal MPPConstraintType m_ConstraintType = new MPPConstraintType(null, ConstraintTypeEnum.AS_SOON_AS_POSSIBLE);
        /// <summary>
        /// Durations and work start at zero length. hasLevelingDelay, hasBaselineDuration and
        /// hasBaselineWork count a value as present only when its MppValue is above zero.
        /// </summary>
        internal MPPDuration m_Duration = new MPPDuration(null, TimeSpan.Zero);
        internal MPPDuration m_ActualDuration = new MPPDuration(null, TimeSpan.Zero);
        internal MPPDuration m_RemainingDuration = new MPPDuration(null, TimeSpan.Zero);
        internal MPPDuration m_BaselineDuration = new MPPDuration(null, TimeSpan.Zero);
        internal MPPDuration m_LevelingDelay = new MPPDuration(null, TimeSpan.Zero);
        internal MPPDuration m_StartSlack = new MPPDuration(null, TimeSpan.Zero);
        internal MPPDuration m_FinishSlack = new MPPDuration(null, TimeSpan.Zero);
        internal MPPDuration m_FreeSlack = new MPPDuration(null, TimeSpan.Zero);
        internal MPPDuration m_TotalSlack = new MPPDuration(null, TimeSpan.Zero);
        internal MPPWork m_Work = new MPPWork(null, TimeSpan.Zero);
        internal MPPWork m_ActualWork = new MPPWork(null, TimeSpan.Zero);
        internal MPPWork m_RemainingWork = new MPPWork(null, TimeSpan.Zero);
        internal MPPWork m_BaselineWork = new MPPWork(null, TimeSpan.Zero);
        internal MPPCost m_Cost = new MPPCost(null, 0M);
        internal MPPCost m_FixedCost = new MPPCost(null, 0M);
        internal MPPCost m_BaselineCost = new MPPCost(null, 0M);
        internal MPPCost m_ActualCost = new MPPCost(null, 0M);
        internal MPPCost m_RemainingCost = new MPPCost(null, 0M);
        /// <summary>
        /// Several readers use m_PercentComplete without a null test. CalculateSummaryPDM reads
        /// IsCompleted, and ComputeSlacks and SetEarlyDatesPDM_ALAP read Percent, so
        /// PercentComplete must stay non-null for summary, slack and as-late-as-possible scheduling
        /// to complete.
        /// </summary>
        internal MPPPercent m_PercentComplete = new MPPPercent(null, 0M);
        internal MPPPercent m_PercentWorkComplete = new MPPPercent(null, 0M);
        internal MPPPercent m_PhysicalPercentComplete = new MPPPercent(null, 0M);
        /// <summary>
        /// The earned-value fields from here to m_VAC have no initializer. They are null until
        /// assigned, and the read-only properties ACWP through VAC return that null as it is.
        /// </summary>
        internal MPPEarnedValueMethod m_EarnedValueMethod;
        internal MPPCost m_ACWP;
        internal MPPCost m_BCWP;
        internal MPPCost m_BCWS;
        internal MPPCost m_BCWS_S;
        internal MPPCost m_SV;
        internal MPPPercent m_SVPercent;
        internal MPPCost m_CV;
        internal MPPPercent m_CVPercent;
        internal MPPNumber m_CPI;
        internal MPPNumber m_SPI;
        internal MPPNumber m_TCPI;
        internal MPPCost m_EAC;
        internal MPPCost m_VAC;

        /// <summary>
        /// There are no initializers. The scheduling methods call Count on these lists and read
        /// Predecessors[0] without a null check, so both must be assigned before scheduling runs.
        /// </summary>
        internal MPPRelationList m_Predecessors;
        internal MPPRelationList m_Successors;
        internal MPXCalendar m_TaskCalendar;
        internal TaskTPDCollection m_TPDList;
        internal TaskTPDCollection m_Baseline_TPDList;
        internal ArrayList m_Splits;
        internal ArrayList m_BaselineSplits;
        internal MPPTextList m_ResourceNames;
        internal MPPTextList m_ResourceInitials;
        internal MPPTextList m_ResourceGroup;
        internal MPPTextList m_ResourcePhonetics;
        internal List<Task> m_RollupTasks;
        internal Dictionary<string, MPPColor> m_LinkColor;
        internal Hashtable m_LinkRow;
        internal ArrayList m_Highlighted;
        internal Hashtable m_ParentItem;
        internal ProgressLineInfo m_ProgressLineStart;
        internal string m_ManualDurationText;
        internal string m_ManualStartText;
        internal string m_ManualFinishText;
        /// <summary>
        /// The hyperlink parts start as empty strings rather than null.
        /// </summary>
        internal string m_Hyperlink = string.Empty;
        internal string m_HyperlinkAddress = string.Empty;
        internal string m_HyperlinkHref = string.Empty;
        internal string m_HyperlinkSubAddress = string.Empty;
        internal bool m_IsCreatedByAGroupStyle;
        internal bool _IsUnassigned;
        internal DateTime splitStart;
        internal DateTime splitFinish;
        /// <summary>
        /// Sprint and board status start as fresh objects, so their getters do not return null
        /// unless a caller assigns null through the setter.
        /// </summary>
        internal Sprint m_Sprint = new Sprint();
        internal BoardColumn m_BoardStatus = new BoardColumn();

        /// <summary>
        /// The values of the fields that no code reads by name (Text1-30, Number1-20, Cost1-10,
        /// Date1-10, Flag1-20, the numbered baselines, ...), by field id.
        /// </summary>
        internal Dictionary<int, object> m_FieldValues = new Dictionary<int, object>();

        /// <summary>
        /// SetMetrics fills this field with the task's dates as days from EarliestStart, using NaN
        /// for unset dates. It is only as current as the last SetMetrics call on this task.
        /// </summary>
        public TaskMetrics Metrics = new TaskMetrics();

        #endregion

        #region Tree and identity

        public MPPFile ParentFile { get { return m_parentfile; } set { m_parentfile = value; } }
        /// <summary>
        /// These are read-only views returning the same references as ParentFile and ParentTask.
        /// </summary>
        public MPPFile VisibleParentFile { get { return m_parentfile; } }
        public Task ParentTask { get { return m_parent; } set { m_parent = value; } }
        public Task VisibleParentTask { get { return m_parent; } }
        public List<Task> ChildTasks { get { return m_children; } }
        public int ChildTaskCount { get { return m_children.Count; } }
        public int ID { get { return m_ID; } set { m_ID = value; } }
        public int UniqueID { get { return m_UniqueID; } set { m_UniqueID = value; } }
        public string Name { get { return m_Name; } set { m_Name = value; } }
        /// <summary>
        /// Setting OutlineLevel also overwrites the original level with the same value, so the two
        /// agree after the setter. Only a direct write to m_OutlineLevel makes them differ.
        /// </summary>
        public int OutlineLevel { get { return m_OutlineLevel; } set { m_OutlineLevel = m_OutlineLevelOriginal = value; } }
        public string OutlineNumber { get { return m_OutlineNumber; } set { m_OutlineNumber = value; } }
        /// <summary>
        /// The custom WBS wins whenever it is a non-empty string. A null or empty custom value
        /// falls back to the computed one.
        /// </summary>
        public string WBS { get { return HasCustomWBS ? m_CustomWBS : m_ComputedWBS; } }
        public bool HasCustomWBS { get { return !string.IsNullOrEmpty(m_CustomWBS); } }
        public bool IsNull { get { return m_isnull; } }
        public bool Collapsed { get { return m_collapsed; } set { m_collapsed = value; } }
        public Hashtable Styles { get { return m_styles; } }
        public int DrawStart { get; set; }
        public int DrawFinish { get; set; }
        public int DrawHeight { get; set; }
        /// <summary>
        /// SetMetrics overwrites this from start, duration and percent complete whenever it is
        /// called with updateCompleteThrough. CalculateSummaryPDM always calls it that way, so a
        /// value set here lasts only until the next such call.
        /// </summary>
        public DateTime CompleteThrough { get { return m_CompleteThrough; } set { m_CompleteThrough = value; } }
        public Dictionary<string, MPPColor> LinkColor { get { return m_LinkColor; } }
        public Hashtable LinkRow { get { return m_LinkRow; } }
        public List<Task> RollupTasks { get { return m_RollupTasks; } }
        public ProgressLineInfo ProgressLineStart { get { return m_ProgressLineStart; } set { m_ProgressLineStart = value; } }
        public ArrayList Splits { get { return m_Splits; } }
        public MPPStatus Status { get { return m_Status; } set { m_Status = value; } }
        public MPPDate Created { get { return m_Created; } set { m_Created = value; } }
        /// <summary>
        /// SetEarlyDatesPDM and SetEarlyDatesPDM_ALAP return without changing dates for a task with
        /// IsSubproject set.
        /// </summary>
        public bool IsSubproject { get; set; }
        public bool IsSubprojectTask { get; set; }
        /// <summary>The key in the file's SubProjects of the subproject this task comes from; null for the file's own tasks.</summary>
        public object IsFromSubProject { get; set; }
        public object RecurringTask { get; set; }
        public string Contact { get; set; } = string.Empty;
        public bool HasPageBreak { get; set; }
        /// <summary>
        /// HasNotes is false for both null and empty notes. Notes has no setter, so notes are
        /// written only through m_Notes.
        /// </summary>
        public bool HasNotes { get { return !string.IsNullOrEmpty(m_Notes); } }
        public string Notes { get { return m_Notes; } }
        public int Priority { get { return m_Priority; } set { m_Priority = value; } }

        #endregion

        #region Mode, type and flags

        public MPPTaskMode TaskMode { get { return m_TaskMode; } set { m_TaskMode = value; } }
        public MPPConstraintType ConstraintType { get { return m_ConstraintType; } set { m_ConstraintType = value; } }
        public MPPTaskType Type { get { return m_Type; } set { m_Type = value; } }
        /// <summary>
        /// These setters replace the whole wrapper object, while the scheduling code changes
        /// wrappers in place, as in Estimated.Bool or ActualStart.Date. A caller that kept the old
        /// object sees in-place changes only until a setter swaps it out.
        /// </summary>
        public MPPBool Summary { get { return m_Summary; } set { m_Summary = value; } }
        public MPPBool Milestone { get { return m_Milestone; } set { m_Milestone = value; } }
        public MPPBool Critical { get { return m_Critical; } set { m_Critical = value; } }
        public MPPBool Estimated { get { return m_Estimated; } set { m_Estimated = value; } }
        public MPPBool HideBar { get { return m_HideBar; } set { m_HideBar = value; } }
        public MPPBool Rollup { get { return m_Rollup; } set { m_Rollup = value; } }
        public MPPBool Marked { get { return m_Marked; } set { m_Marked = value; } }
        public MPPBool Recurring { get { return m_Recurring; } set { m_Recurring = value; } }
        public MPPBool ExternalTask { get { return m_ExternalTask; } set { m_ExternalTask = value; } }
        public MPPBool IgnoreResourceCalendar { get { return m_IgnoreResourceCalendar; } set { m_IgnoreResourceCalendar = value; } }
        public MPPBool Agile { get { return m_Agile; } set { m_Agile = value; } }
        public MPPBool Active { get { return m_Active; } set { m_Active = value; } }
        /// <summary>
        /// Flag ids are not one sequence: Flag1-10 use 72-81 and Flag11-20 use 292-301, so an id
        /// cannot be computed from the flag number. Reading a flag that was never set stores a new
        /// No value under its id.
        /// </summary>
        public MPPBool Flag1 { get { return GetFlag(72); } }
        public MPPBool Flag2 { get { return GetFlag(73); } }
        public MPPBool Flag3 { get { return GetFlag(74); } }
        public MPPBool Flag4 { get { return GetFlag(75); } }
        public MPPBool Flag5 { get { return GetFlag(76); } }
        public MPPBool Flag6 { get { return GetFlag(77); } }
        public MPPBool Flag7 { get { return GetFlag(78); } }
        public MPPBool Flag8 { get { return GetFlag(79); } }
        public MPPBool Flag9 { get { return GetFlag(80); } }
        public MPPBool Flag10 { get { return GetFlag(81); } }
        public MPPBool Flag11 { get { return GetFlag(292); } }
        public MPPBool Flag12 { get { return GetFlag(293); } }
        public MPPBool Flag13 { get { return GetFlag(294); } }
        public MPPBool Flag14 { get { return GetFlag(295); } }
        public MPPBool Flag15 { get { return GetFlag(296); } }
        public MPPBool Flag16 { get { return GetFlag(297); } }
        public MPPBool Flag17 { get { return GetFlag(298); } }
        public MPPBool Flag18 { get { return GetFlag(299); } }
        public MPPBool Flag19 { get { return GetFlag(300); } }
        public MPPBool Flag20 { get { return GetFlag(301); } }

        #endregion

        #region Dates

        public MPPDate Start { get { return m_Start; } set { m_Start = value; } }
        public MPPDate Finish { get { return m_Finish; } set { m_Finish = value; } }
        public MPPDate EarlyStart { get { return m_EarlyStart; } set { m_EarlyStart = value; } }
        public MPPDate EarlyFinish { get { return m_EarlyFinish; } set { m_EarlyFinish = value; } }
        public MPPDate LateStart { get { return m_LateStart; } set { m_LateStart = value; } }
        public MPPDate LateFinish { get { return m_LateFinish; } set { m_LateFinish = value; } }
        public MPPDate ActualStart { get { return m_ActualStart; } set { m_ActualStart = value; } }
        public MPPDate ActualFinish { get { return m_ActualFinish; } set { m_ActualFinish = value; } }
        public MPPDate ScheduledStart { get { return m_ScheduledStart; } set { m_ScheduledStart = value; } }
        public MPPDate ScheduledFinish { get { return m_ScheduledFinish; } set { m_ScheduledFinish = value; } }
        public MPPDate Stop { get { return m_Stop; } set { m_Stop = value; } }
        public MPPDate Resume { get { return m_Resume; } set { m_Resume = value; } }
        public MPPDate ConstraintDate { get { return m_ConstraintDate; } set { m_ConstraintDate = value; } }
        public MPPDate Deadline { get { return m_Deadline; } set { m_Deadline = value; } }
        public MPPDate BaselineStart { get { return m_BaselineStart; } set { m_BaselineStart = value; } }
        public MPPDate BaselineFinish { get { return m_BaselineFinish; } set { m_BaselineFinish = value; } }
        /// <summary>
        /// Each StartN/FinishN pair uses two adjacent ids. Start1-5 step by three (52, 55, ...,
        /// 64), while Start6-9 step by two (282, 284, 286, 288). Reading a pair member that was
        /// never set stores an empty date.
        /// </summary>
        public MPPDate Start1 { get { return GetDate(52); } }
        public MPPDate Finish1 { get { return GetDate(53); } }
        public MPPDate Start2 { get { return GetDate(55); } }
        public MPPDate Finish2 { get { return GetDate(56); } }
        public MPPDate Start3 { get { return GetDate(58); } }
        public MPPDate Finish3 { get { return GetDate(59); } }
        public MPPDate Start4 { get { return GetDate(61); } }
        public MPPDate Finish4 { get { return GetDate(62); } }
        public MPPDate Start5 { get { return GetDate(64); } }
        public MPPDate Finish5 { get { return GetDate(65); } }
        public MPPDate Start6 { get { return GetDate(282); } }
        public MPPDate Finish6 { get { return GetDate(283); } }
        public MPPDate Start7 { get { return GetDate(284); } }
        public MPPDate Finish7 { get { return GetDate(285); } }
        public MPPDate Start8 { get { return GetDate(286); } }
        public MPPDate Finish8 { get { return GetDate(287); } }
        public MPPDate Start9 { get { return GetDate(288); } }
        public MPPDate Finish9 { get { return GetDate(289); } }
        /// <summary>
        /// Baseline ids step by eleven from 482 to 526 for Baseline1-5. They then jump to 544 and
        /// step by eleven again up to 588 for Baseline6-10.
        /// </summary>
        public MPPDate Baseline1Start { get { return GetDate(482); } }
        public MPPDate Baseline1Finish { get { return GetDate(483); } }
        public MPPDate Baseline2Start { get { return GetDate(493); } }
        public MPPDate Baseline2Finish { get { return GetDate(494); } }
        public MPPDate Baseline3Start { get { return GetDate(504); } }
        public MPPDate Baseline3Finish { get { return GetDate(505); } }
        public MPPDate Baseline4Start { get { return GetDate(515); } }
        public MPPDate Baseline4Finish { get { return GetDate(516); } }
        public MPPDate Baseline5Start { get { return GetDate(526); } }
        public MPPDate Baseline5Finish { get { return GetDate(527); } }
        public MPPDate Baseline6Start { get { return GetDate(544); } }
        public MPPDate Baseline6Finish { get { return GetDate(545); } }
        public MPPDate Baseline7Start { get { return GetDate(555); } }
        public MPPDate Baseline7Finish { get { return GetDate(556); } }
        public MPPDate Baseline8Start { get { return GetDate(566); } }
        public MPPDate Baseline8Finish { get { return GetDate(567); } }
        public MPPDate Baseline9Start { get { return GetDate(577); } }
        public MPPDate Baseline9Finish { get { return GetDate(578); } }
        public MPPDate Baseline10Start { get { return GetDate(588); } }
        public MPPDate Baseline10Finish { get { return GetDate(589); } }

        /// <summary>
        /// The date field stored by id, or no date (MinValue) when it was never set.
        /// </summary>
        internal MPPDate GetDate(int field)
        {
            // The factory runs only on a miss, so an empty date is created with whatever file the
            // task has at that moment.
            return GetFieldValue(m_FieldValues, field, () => new MPPDate(m_parentfile, DateTime.MinValue));
        }

        /// <summary>
        /// The flag field stored by id, or No when it was never set.
        /// </summary>
        internal MPPBool GetFlag(int field)
        {
            // This is the same lookup as GetDate, with No as the empty value. The stored object is
            // then shared by every later read of that id.
            return GetFieldValue(m_FieldValues, field, () => new MPPBool(m_parentfile, false));
        }

        /// <summary>
        /// Returns the stored value when it has type T; otherwise it builds one with empty and
        /// stores it under the id. A value of another type is overwritten. For example, GetFlag(52)
        /// on a task holding a date at 52 replaces that date with No, so Start1 then reads as no
        /// date.
        /// </summary>
        private static T GetFieldValue<T>(Dictionary<int, object> values, int field, Func<T> empty) where T : class
        {
            object value;
            // The is-test also fails for a stored null, so a null entry is replaced just like a
            // missing one.
            if (values.TryGetValue(field, out value) && value is T)
            {
                return (T)value;
            }
            T result = empty();
            // Storing the new value makes later reads return this same object, so setting .Date or
            // .Bool on it persists. Getters therefore add entries to m_FieldValues even when
            // nothing is written.
            values[field] = result;
            return result;
        }

        #endregion

        #region Durations, work, cost and progress

        public MPPDuration Duration { get { return m_Duration; } set { m_Duration = value; } }
        public MPPDuration ActualDuration { get { return m_ActualDuration; } set { m_ActualDuration = value; } }
        public MPPDuration RemainingDuration { get { return m_RemainingDuration; } set { m_RemainingDuration = value; } }
        public MPPDuration BaselineDuration { get { return m_BaselineDuration; } set { m_BaselineDuration = value; } }
        public MPPDuration LevelingDelay { get { return m_LevelingDelay; } set { m_LevelingDelay = value; } }
        public MPPDuration StartSlack { get { return m_StartSlack; } set { m_StartSlack = value; } }
        public MPPDuration FinishSlack { get { return m_FinishSlack; } set { m_FinishSlack = value; } }
        public MPPDuration FreeSlack { get { return m_FreeSlack; } set { m_FreeSlack = value; } }
        public MPPDuration TotalSlack { get { return m_TotalSlack; } set { m_TotalSlack = value; } }
        public MPPWork Work { get { return m_Work; } set { m_Work = value; } }
        public MPPWork ActualWork { get { return m_ActualWork; } set { m_ActualWork = value; } }
        public MPPWork RemainingWork { get { return m_RemainingWork; } set { m_RemainingWork = value; } }
        public MPPWork BaselineWork { get { return m_BaselineWork; } set { m_BaselineWork = value; } }
        public MPPCost Cost { get { return m_Cost; } set { m_Cost = value; } }
        public MPPCost FixedCost { get { return m_FixedCost; } set { m_FixedCost = value; } }
        public MPPCost BaselineCost { get { return m_BaselineCost; } set { m_BaselineCost = value; } }
        public MPPCost ActualCost { get { return m_ActualCost; } set { m_ActualCost = value; } }
        public MPPCost RemainingCost { get { return m_RemainingCost; } set { m_RemainingCost = value; } }
        public MPPPercent PercentComplete { get { return m_PercentComplete; } set { m_PercentComplete = value; } }
        public MPPPercent PercentWorkComplete { get { return m_PercentWorkComplete; } set { m_PercentWorkComplete = value; } }
        public MPPPercent PhysicalPercentComplete { get { return m_PhysicalPercentComplete; } set { m_PhysicalPercentComplete = value; } }
        public MPPEarnedValueMethod EarnedValueMethod { get { return m_EarnedValueMethod; } set { m_EarnedValueMethod = value; } }
        public MPPCost ACWP { get { return m_ACWP; } }
        public MPPCost BCWP { get { return m_BCWP; } }
        public MPPCost BCWS { get { return m_BCWS; } }
        public MPPCost BCWS_S { get { return m_BCWS_S; } }
        public MPPCost SV { get { return m_SV; } }
        public MPPPercent SVPercent { get { return m_SVPercent; } }
        public MPPCost CV { get { return m_CV; } }
        public MPPPercent CVPercent { get { return m_CVPercent; } }
        public MPPNumber CPI { get { return m_CPI; } }
        public MPPNumber SPI { get { return m_SPI; } }
        public MPPNumber TCPI { get { return m_TCPI; } }
        public MPPCost EAC { get { return m_EAC; } }
        public MPPCost VAC { get { return m_VAC; } }

        #endregion

        #region Manual scheduling

        /// <summary>
        /// A placeholder is any non-null manual text, even an empty string. For example,
        /// m_ManualStartText set to an empty string makes PlaceholderStart true. SetEarlyDatesPDM
        /// then takes EarlyStart from the computed start instead of Start, and summary roll-ups
        /// skip that child's start.
        /// </summary>
        public bool PlaceholderStart { get { return m_ManualStartText != null; } }
        public bool PlaceholderFinish { get { return m_ManualFinishText != null; } }
        public bool PlaceholderDuration { get { return m_ManualDurationText != null; } }
        public string ManualStartText { get { return m_ManualStartText; } }
        public string ManualFinishText { get { return m_ManualFinishText; } }
        public string ManualDurationText { get { return m_ManualDurationText; } }

        #endregion

        #region Links, resources and timephased data

        public MPPRelationList Predecessors { get { return m_Predecessors; } }
        public MPPRelationList Successors { get { return m_Successors; } }
        public MPXCalendar TaskCalendar { get { return m_TaskCalendar; } set { m_TaskCalendar = value; } }
        /// <summary>
        /// Builds a new list on each call, so adding to or removing from the result leaves the
        /// task's assignments unchanged.
        /// </summary>
        public List<ResourceAssignment> ResourceAssignments { get { return m_assignments.Cast<ResourceAssignment>().ToList(); } }
        public TaskTPDCollection TPDList { get { return m_TPDList; } }
        public TaskTPDCollection BaselineTPDList { get { return m_Baseline_TPDList; } }
        public MPPTextList ResourceNames { get { return m_ResourceNames; } }

        #endregion

        #region Hyperlink, custom fields and agile

        public string Hyperlink { get { return m_Hyperlink; } set { m_Hyperlink = value; } }
        public string HyperlinkAddress { get { return m_HyperlinkAddress; } set { m_HyperlinkAddress = value; } }
        public string HyperlinkHref { get { return m_HyperlinkHref; } set { m_HyperlinkHref = value; } }
        public string HyperlinkSubAddress { get { return m_HyperlinkSubAddress; } set { m_HyperlinkSubAddress = value; } }
        public bool isHyperlinkHrefDangerous { get; set; }
        /// <summary>The values of the enterprise custom fields, by field id.</summary>
        public SortedList ECF { get; set; }
        public Sprint Sprint { get { return m_Sprint; } set { m_Sprint = value; } }
        public double SprintColumnOrderingId { get; set; }
        public double NextAvailableSprintColumnOrderingId { get; set; }
        public BoardColumn BoardStatus { get { return m_BoardStatus; } set { m_BoardStatus = value; } }
        public double BoardStatusColumnOrderingId { get; set; }
        public double NextAvailableBoardStatusColumnOrderingId { get; set; }

        #endregion

        #region State

        /// <summary>
        /// SetEarlyDatesPDM_ALAP first sets this on every task in its batch to whether that task is
        /// as-late-as-possible. It then turns it on for any task it moves later. A successor counts
        /// only finish-to-start links from predecessors with it set.
        /// </summary>
        internal bool hasPredecessorALAP { get; set; }
        /// <summary>
        /// When true, ComputeSlacks keeps negative start and finish slack instead of raising them
        /// to zero.
        /// </summary>
        internal bool hasSuccessorDeadline { get; set; }
        /// <summary>
        /// Reads m_assignments.Count, so it throws when the list was never assigned.
        /// </summary>
        internal bool hasAssignment { get { return m_assignments.Count > 0; } }
        internal bool hasSplit { get { return m_splits.Count > 0; } }
        /// <summary>
        /// Only a positive delay counts. A zero or negative delay leaves ComputeDelayedStartPDM and
        /// ComputeDelayedEarlyFinishPDM returning their dates unchanged, and the summary roll-up
        /// adds no delay to that child's start.
        /// </summary>
        internal bool hasLevelingDelay { get { return m_LevelingDelay != null && m_LevelingDelay.MppValue > 0; } }
        /// <summary>
        /// A baseline date counts only when the wrapper exists and is not MinValue. A null wrapper
        /// reads as no baseline instead of throwing.
        /// </summary>
        internal bool hasBaselineStart { get { return m_BaselineStart != null && m_BaselineStart.Date != DateTime.MinValue; } }
        internal bool hasBaselineFinish { get { return m_BaselineFinish != null && m_BaselineFinish.Date != DateTime.MinValue; } }
        internal bool hasBaselineDuration { get { return m_BaselineDuration != null && m_BaselineDuration.MppValue > 0; } }
        internal bool hasBaselineWork { get { return m_BaselineWork != null && m_BaselineWork.MppValue > 0; } }
        /// <summary>
        /// True when any one of the four baseline parts is present. For example, baseline work
        /// above zero with no baseline dates is enough.
        /// </summary>
        internal bool hasBaselineAny { get { return hasBaselineStart || hasBaselineFinish || hasBaselineDuration || hasBaselineWork; } }

        #endregion

        public void Dispose()
        {
        }
    }
}
