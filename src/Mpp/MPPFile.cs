using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.src.mpp.Agile;
using ValdeTra.src.schedule.PDM;
using ValdeTra.support.RestrictProjectEditing;
using ValdeTra.support.UserActivity;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A project: its header, tasks, resources, calendars, views and settings.
    /// </summary>
    public partial class MPPFile
    {
        public ProjectHeaderData ProjectHeader = new ProjectHeaderData();
        public Lang Lang = new Lang();
        public OptionsData Options = new OptionsData();
        public OptionsViewDateData OptionsViewDate = new OptionsViewDateData();
        public DateTimeSettingsData DateTimeSettings = new DateTimeSettingsData();
        public List<Task> AllTasks = new List<Task>();
        public bool AutoTaskID = true;
        public bool AutoTaskUniqueID = true;
        public bool AutoOutlineNumber = true;
        public bool AutoOutlineLevel = true;
        public List<MPXCalendar> BaseCalendars = new List<MPXCalendar>();
        public Action<Task, int, string> TaskSetFieldAction;
        public UndoManager undoManager = new UndoManager();
        public UserActivityHistory UserActivityHistory = new UserActivityHistory();
        public ProjectRestrictionManager RestrictionManager;
        public RiskManagementData RiskManagement = new RiskManagementData();
        public ProjectTaskStatusMethodData ProjectTaskStatusMethod = new ProjectTaskStatusMethodData();
        public Hashtable Task_Enterprise_Extra_Fields = new Hashtable();
        public BoardColumnList BoardColumns = BoardColumnList.CreateDefault();
        public List<Sprint> Sprints = Sprint.CreateDefaults();
        public Hashtable SubProjects = new Hashtable();
        public Dictionary<string, Resource> AllResourcesMerged = new Dictionary<string, Resource>();
        public bool UseAlertPreviousResult;
        public bool projectTaskNameChanged;
        public bool IsFromHPP;

        public MPPFile()
        {
            RestrictionManager = new ProjectRestrictionManager(this);
            ProjectHeader.StartDate = ProjectHeader.FinishDate = DateTime.Today + DateTimeSettings.DefaultStartTimeAsDate.TimeOfDay;
            BaseCalendars.Add(new MPXCalendar("Standard"));
            // The project summary task: UniqueID 0, ID 0, outline level 0, outline number "0".
            Task project = new Task(this);
            project.OutlineLevel = 0;
            project.m_Summary.Bool = true;
            project.m_Start.Date = project.m_Finish.Date = ProjectHeader.StartDate;
            AllTasks.Add(project);
            InitViews();
            InitRecords();
        }

        /// <summary>Sets up the file's views (MPPFile.Views.cs).</summary>
        partial void InitViews();

        /// <summary>Sets up the file's document entries and record templates (MPPFile.Records.cs).</summary>
        partial void InitRecords();

        /// <summary>
        /// The number of top-level tasks.
        /// </summary>
        public int ChildTaskCount { get { return AllTasks.Count > 0 ? AllTasks[0].ChildTaskCount : 0; } }

        /// <summary>
        /// Creates a task under parent (under the project summary task when parent is null) and
        /// registers it with the file: in row order after the parent's last subtask, with the IDs
        /// of the rows renumbered. A new task is auto-scheduled, fixed units, as soon as possible,
        /// "1 day?" long and starts at the project start; its parent becomes a summary.
        /// </summary>
        public Task AddTask(Task parent = null)
        {
            Task project = AllTasks[0];
            Task summary = parent ?? project;
            Task task = new Task(this, summary);
            task.generateWBS(summary == project ? null : summary);
            List<Task> subtasks = summary.GetAllChildrenPDM();
            int row = AllTasks.IndexOf(subtasks.Count > 0 ? subtasks[subtasks.Count - 1] : summary) + 1;
            AllTasks.Insert(row, task);
            summary.ChildTasks.Add(task);
            summary.SetSummary();
            if (AutoTaskID)
            {
                for (int i = row; i < AllTasks.Count; i++)
                {
                    AllTasks[i].ID = i;
                }
            }

            task.m_Duration = new MPPDuration(this, TimeSpan.FromHours(8)) { Estimated = true };
            task.m_Estimated.Bool = true;
            task.m_Start.Date = task.m_EarlyStart.Date = GetProjectCalendar().getStart(ProjectHeader.StartDate);
            task.m_Finish.Date = task.m_EarlyFinish.Date = task.GetDateStartingFrom(task.m_Start.Date, task.m_Duration.Span());
            return task;
        }

        /// <summary>
        /// The ID the next task takes: IDs are row numbers.
        /// </summary>
        public int TaskID { get { return AllTasks.Count; } }

        /// <summary>
        /// The UniqueID the next task takes: one more than the highest so far.
        /// </summary>
        public int TaskUniqueID { get { return AllTasks.Count > 0 ? AllTasks.Max(t => t.UniqueID) + 1 : 0; } }

        public Task getTaskByUniqueID(int uniqueId)
        {
            return AllTasks.FirstOrDefault(t => t.UniqueID == uniqueId);
        }

        /// <summary>
        /// Numbers the outline and computes the WBS codes again after the outline changed.
        /// </summary>
        public void UpdateWBSCode()
        {
            UpdateWBSCode(AllTasks[0]);
        }

        private void UpdateWBSCode(Task summary)
        {
            // The generators number a task as the next subtask of its summary, so the subtasks
            // are put back one by one.
            List<Task> subtasks = summary.ChildTasks.ToList();
            summary.ChildTasks.Clear();
            foreach (Task task in subtasks)
            {
                task.generateOutlineNumber(this, summary);
                task.generateWBS(summary == AllTasks[0] ? null : summary);
                summary.ChildTasks.Add(task);
                UpdateWBSCode(task);
            }
        }

        public MPXCalendar GetProjectCalendar()
        {
            return BaseCalendars[0];
        }

        public void CalculateProject()
        {
            PDM.CalculateProject(this, true);
        }

        /// <summary>
        /// Whether predecessor as a predecessor of task would close a circle. A link binds the
        /// subtasks of both ends, and the links of a summary bind its subtasks, so the circle
        /// closes when task and predecessor share a subtask or the work that follows task reaches
        /// predecessor or one of its subtasks.
        /// </summary>
        public bool CheckForCicles(Task task, Task predecessor)
        {
            HashSet<Task> before = WithSubtasks(predecessor);
            HashSet<Task> seen = WithSubtasks(task);
            Queue<Task> after = new Queue<Task>(seen);
            while (after.Count > 0)
            {
                Task next = after.Dequeue();
                if (before.Contains(next))
                {
                    return true;
                }
                for (Task owner = next; owner != null; owner = owner.ParentTask)
                {
                    foreach (MPPRelation relation in owner.Successors)
                    {
                        foreach (Task successor in WithSubtasks(relation.RelTask).Where(seen.Add))
                        {
                            after.Enqueue(successor);
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Why predecessor cannot be a predecessor of task: one holds the other as a subtask, or
        /// the link closes a circle; NONE_ERROR when it can.
        /// </summary>
        public MPPPredecessorExceptionType GetTaskCircularLinkingType(Task task, Task predecessor)
        {
            if (WithSubtasks(task).Overlaps(WithSubtasks(predecessor)))
            {
                return MPPPredecessorExceptionType.SUMMARY_TO_SUBTASK_DEPENDENCY;
            }
            return CheckForCicles(task, predecessor) ? MPPPredecessorExceptionType.CIRCULAR_DEPENDENCY : MPPPredecessorExceptionType.NONE_ERROR;
        }

        private static HashSet<Task> WithSubtasks(Task task)
        {
            return new HashSet<Task>(task.GetAllChildrenPDM()) { task };
        }

        /// <summary>
        /// Whether the text names a task more than once: the new list, read from it, links each
        /// task once.
        /// </summary>
        public bool CheckForDuplicatePredecessors(MPPRelationList oldList, MPPRelationList newList, string text)
        {
            return (text ?? "").Split(',').Count(item => item.Trim().Length > 0) > newList.Count;
        }

        public class ProjectHeaderData
        {
            public DateTime StartDate;
            public DateTime FinishDate;
            public DateTime StatusDate = DateTime.MinValue;
            public bool ShowProjectSummaryTask;
            public string ProjectTab = "";
        }

        public class OptionsData
        {
            public EditOptions Edit = new EditOptions();
        }

        /// <summary>
        /// Which label form (0 to 2 of the language table) each time unit is shown with.
        /// </summary>
        public class EditOptions
        {
            public int TimeUnits_Minutes = 2;
            public int TimeUnits_Hours = 2;
            public int TimeUnits_Days = 2;
            public int TimeUnits_Weeks = 2;
            public int TimeUnits_Months = 2;
        }

        public class OptionsViewDateData
        {
            public int Default;
        }

        public class DateTimeSettingsData
        {
            public DateTime DefaultStartTimeAsDate = new DateTime(1, 1, 1, 8, 0, 0);
            public DateTime DefaultFinishTimeAsDate = new DateTime(1, 1, 1, 17, 0, 0);
        }

        public class RiskManagementData
        {
            public bool Enabled;
            public int RiskFieldId;
        }

        public class ProjectTaskStatusMethodData
        {
            public bool IsDeadlineAndMaxCostAsTaskMethod;
        }
    }
}
