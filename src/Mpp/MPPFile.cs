using System;
using System.Collections.Generic;
using ValdeTra.src.mpp.Agile;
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
        public BoardColumnList BoardColumns = new BoardColumnList();
        public List<Sprint> Sprints = new List<Sprint>();
        public Hashtable SubProjects = new Hashtable();
        public Dictionary<string, Resource> AllResourcesMerged = new Dictionary<string, Resource>();
        public bool UseAlertPreviousResult;
        public bool projectTaskNameChanged;
        public bool IsFromHPP;

        public MPPFile()
        {
            RestrictionManager = new ProjectRestrictionManager(this);
            InitViews();
            InitRecords();
        }

        /// <summary>Sets up the file's views (MPPFile.Views.cs).</summary>
        partial void InitViews();

        /// <summary>Sets up the file's document entries and record templates (MPPFile.Records.cs).</summary>
        partial void InitRecords();

        public int ChildTaskCount { get { throw new NotImplementedException(); } }

        /// <summary>
        /// Creates a task under parent (under the project summary task when parent is null) and
        /// registers it with the file.
        /// </summary>
        public Task AddTask(Task parent = null) { throw new NotImplementedException(); }
        public int TaskID { get { throw new NotImplementedException(); } }
        public int TaskUniqueID { get { throw new NotImplementedException(); } }

        public Task getTaskByUniqueID(int uniqueId) { throw new NotImplementedException(); }
        public void UpdateWBSCode() { throw new NotImplementedException(); }
        public MPXCalendar GetProjectCalendar() { throw new NotImplementedException(); }
        public void CalculateProject() { throw new NotImplementedException(); }
        public bool CheckForCicles(Task task, Task predecessor) { throw new NotImplementedException(); }
        public MPPPredecessorExceptionType GetTaskCircularLinkingType(Task task, Task predecessor) { throw new NotImplementedException(); }
        public bool CheckForDuplicatePredecessors(MPPRelationList oldList, MPPRelationList newList, string text) { throw new NotImplementedException(); }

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
