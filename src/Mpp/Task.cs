/*
 * Part of the Task class. It covers derived state flags (placeholder, schedule mode, task type,
 * summary, visibility), construction with default initialization of per-task collections, and
 * conversion of a task's dates into horizontal drawing positions. Each constructor calls Init to
 * build empty collections and NaN metrics before the parent and file are wired and auto-numbered
 * IDs are taken from the file. The SetDrawStartFinish overloads turn a pair of dates into day
 * offsets from EarliestStart or from the view start and scale them by mStep. They return true only
 * when both ends are numbers, with NaN marking an end that cannot be drawn.
 */
using ValdeTra.Mpp;
using ValdeTra.src.schedule;
using ValdeTra.src.schedule.MultipleBaselines;
using ValdeTra.Support.Collections;
using System;
using System.Collections.Generic;




namespace ValdeTra.Mpp
{
	public partial class Task : Support.Collections.ICloneable, IDisposable
	{
		/// <summary>
		/// Plain text is produced from the RTF in m_Notes on the first read while no text is
		/// cached, then kept in m_notestext. Assigning the property replaces the cached text
		/// directly.
		/// </summary>
		public virtual string NotesText
		{
			get
			{
				if (m_notestext == null && m_Notes != null)
				{
					m_notestext = MPPFile.RtfToText(m_Notes);
				}
				return m_notestext;
			}
			set
			{
				m_notestext = value;
			}
		}
		/// <summary>
		/// Builds a comma-separated list of the assigned resources' unique IDs in assignment order,
		/// skipping negative IDs. For example, IDs 3, -1 and 7 give "3,7", and a task with no
		/// assignments gives "".
		/// </summary>
		internal virtual string ResourceUniqueIDs
		{
			get
			{
				string _return = "";
				foreach (ResourceAssignment ra in ResourceAssignments)
				{
					if (ra.ResourceUniqueID >= 0)
					{
						if (_return != "")
							_return += ",";
						_return += ra.ResourceUniqueID;
					}
				}

				return _return;
			}
		}

		/// <summary>
		/// Task UniqueID 0 is hidden only when the project header turns off the project summary
		/// task. Any other task is hidden when some ancestor reached through VisibleParentTask is
		/// collapsed.
		/// </summary>
		public bool IsHidden
		{
			get
			{
				if (UniqueID == 0)
				{
					return !ParentFile.ProjectHeader.ShowProjectSummaryTask;
				}
				else
				{

					Task _VisibleParentTask = VisibleParentTask;

					// The walk stops at a task that is its own visible parent, so a
					// self-referencing top does not loop forever.
					while (_VisibleParentTask != null && _VisibleParentTask != _VisibleParentTask.VisibleParentTask)
					{
						if (_VisibleParentTask.Collapsed)
						{
							return true;
						}
						_VisibleParentTask = _VisibleParentTask.VisibleParentTask;
					}
				}
				return false;
			}
		}


		/// <summary>
		/// Same value as IsUnscheduled: true as soon as any one of the three placeholder flags is
		/// set.
		/// </summary>
		public bool HasPlaceholder
		{
			get
			{
				return IsUnscheduled;
			}
		}

		public bool IsUnscheduled
		{
			get
			{
				return PlaceholderDuration || PlaceholderStart || PlaceholderFinish;
			}
		}

		// Distinguish special treatment required when all 3 are placeholders.
		public bool IsEmpty
		{
			get
			{
				return PlaceholderDuration && PlaceholderStart && PlaceholderFinish;
			}
		}

		/// <summary>
		/// True only when all three manual texts are exactly empty strings; a null text makes it
		/// false.
		/// </summary>
		public bool IsBlank
		{
			get
			{
				return (m_ManualDurationText == string.Empty && m_ManualStartText == string.Empty && m_ManualFinishText == string.Empty);
			}

		}


		/// <summary>
		/// A task with no TaskMode set counts as not manual.
		/// </summary>
		public bool IsManual
		{
			get
			{
				return m_TaskMode != null && m_TaskMode.TaskMode == MPPTaskModeEnum.MANUALLY_SCHEDULED;
			}
		}

		/// <summary>
		/// A null m_Type makes this and the two type checks below false.
		/// </summary>
		public bool IsFixedDuration
		{
			get
			{
				return m_Type != null && m_Type.TaskType == MPPTaskTypeEnum.FIXED_DURATION;
			}
		}
		internal bool IsFixedWork
		{
			get
			{
				return m_Type != null && m_Type.TaskType == MPPTaskTypeEnum.FIXED_WORK;
			}
		}

		internal bool IsFixedUnits
		{
			get
			{
				return m_Type != null && m_Type.TaskType == MPPTaskTypeEnum.FIXED_UNITS;
			}
		}

		internal string autoWBS = "";
		string m_CustomWBS = string.Empty;
		string m_ComputedWBS = string.Empty;
		/// <summary>
		/// A missing summary flag means not a summary.
		/// </summary>
		internal bool IsSummary
		{
			get
			{
				return m_Summary != null && m_Summary.Bool;
			}
		}

		public List<BaselineFieldPair> ManuallySetBaselineFields
		{
			get;
			set;
		} = new List<BaselineFieldPair>();

		/// <summary>
		/// Unlike the other flags, a missing m_Active means the task counts as active.
		/// </summary>
		public bool IsActive
		{
			get
			{
				return m_Active == null || m_Active.Bool;
			}
		}

		/// <summary>
		/// A negative unique ID is what marks a task as a group row.
		/// </summary>
		public bool IsGroup
		{
			get
			{
				return m_UniqueID < 0;
			}
		}

		public bool IsCreatedByAGroupStyle
		{
			get
			{
				return m_IsCreatedByAGroupStyle;
			}
			set
			{
				m_IsCreatedByAGroupStyle = value;
			}
		}

		/// <summary>
		/// Each instance gets a fresh GUID at construction, including instances made through the
		/// default constructor.
		/// </summary>
		public Guid GUID = Guid.NewGuid();
		private DateTime m_CompleteThrough = DateTime.MinValue;
		public string TooltipText = string.Empty;
		public string BaselineTooltipText = string.Empty;
		private string m_SubprojectName = "";
		public ArrayList Nulls = new ArrayList();
		internal bool m_IsDirtyOverallocated = true;
		public string TimelineTooltip = string.Empty;
		public MPPPoint DrawOffset = new MPPPoint(0, 0);
		public int LeftBarTextLength = -1;
		public int RightBarTextLength = -1;


		internal List<Task.Split> m_splits = new List<Task.Split>();

		/// <summary>
		/// Walks ParentTask rather than VisibleParentTask, and has no self-reference stop like the
		/// one in IsHidden.
		/// </summary>
		internal bool HasACollapsedParent
		{
			get
			{
				Task _ParentTask = ParentTask;
				while (_ParentTask != null)
				{
					if (_ParentTask.Collapsed)
					{
						return true;
					}
					_ParentTask = _ParentTask.ParentTask;
				}
				return false;
			}
		}

		/// <summary>
		/// Builds a task with no file or parent, so no IDs, outline data or status are assigned.
		/// </summary>
		public Task()
		{
			Init();
		}

		/// <summary>
		/// Must run before any collection or metric is used. The NaN metrics make the metric-based
		/// drawing cases treat the task as not yet placed until real offsets are stored. m_height
		/// starts at 17.
		/// </summary>
		private void Init()
		{
			m_ResourceGroup = new MPPTextList();
			m_ResourceInitials = new MPPTextList();

			m_ResourceNames = new MPPTextList();
			m_ResourcePhonetics = new MPPTextList();

			m_styles = new Support.Collections.Hashtable();
			m_children = new List<Task>();
			m_assignments = new ArrayList();

			m_height = 17;
			Metrics.BaselineFinish = Metrics.BaselineStart = Metrics.CompleteThrough = Metrics.Deadline = Metrics.Finish = Metrics.Start = double.NaN;
			Metrics.ShapeStart = new Dictionary<string, int>();
			Metrics.ShapeMiddle = new Dictionary<string, int>();
			Metrics.ShapeFinish = new Dictionary<string, int>();
			m_RollupTasks = new List<Task>();

			m_Splits = new ArrayList();
			m_BaselineSplits = new ArrayList();

			m_TPDList = new TaskTPDCollection(this);
			m_Baseline_TPDList = new TaskTPDCollection(this);

			m_LinkColor = new Dictionary<string, MPPColor>();
			m_LinkRow = new Hashtable();
			m_Highlighted = new ArrayList();

			m_ParentItem = new Hashtable();

			m_islast = false;

			m_ProgressLineStart = new ProgressLineInfo(this);

			m_Predecessors = new MPPRelationList();
			m_Successors = new MPPRelationList();

		}

		/// <summary>
		/// Child-task constructor: the file's auto-flags decide whether the outline number, outline
		/// level, unique ID and ID are filled in here. Status, creation time and auto-scheduled
		/// mode are always set.
		/// </summary>
		public Task(MPPFile _file, Task parent)
		{
			ProgressLineStart = new ProgressLineInfo(this);

			Init();

			m_parent = parent;
			m_parentfile = _file;
			if (_file.AutoOutlineNumber)
			{
				generateOutlineNumber(_file, parent);
			}
			if (_file.AutoOutlineLevel)
			{
				// Needs a non-null parent when AutoOutlineLevel is on; a parent at level 2 gives
				// this task level 3.
				OutlineLevel = parent.OutlineLevel + 1;
			}
			if (_file.AutoTaskUniqueID)
			{
				// UniqueID and ID are read from the file's TaskUniqueID and TaskID values.
				UniqueID = _file.TaskUniqueID;
			}
			if (_file.AutoTaskID)
			{
				ID = _file.TaskID;
			}

			Status = new MPPStatus(_file);
			Created = new MPPDate(_file, DateTime.Now);
			TaskMode = new MPPTaskMode(_file, MPPTaskModeEnum.AUTO_SCHEDULED);
		}
		/// <summary>
		/// Top-level constructor: no parent, outline level fixed at 1. Unlike the child
		/// constructor, it leaves Created and TaskMode unset.
		/// </summary>
		internal Task(MPPFile _file)
		{
			ProgressLineStart = new ProgressLineInfo(this);

			Init();

			m_parentfile = _file;
			if (_file.AutoOutlineNumber)
			{
				generateOutlineNumber(_file, null);
			}
			if (_file.AutoOutlineLevel)
			{
				OutlineLevel = 1;
			}
			if (_file.AutoTaskUniqueID)
			{
				UniqueID = _file.TaskUniqueID;
			}
			if (_file.AutoTaskID)
			{
				ID = _file.TaskID;
			}

			Status = new MPPStatus(_file);
		}

		/// <summary>
		/// Checks if the task is Unassigned.
		/// </summary>
		/// <value>A boolean indicating the unassigned state.</value>
		public bool IsUnassigned
		{
			// Recomputed on every read. Null and summary tasks are never unassigned. Otherwise the
			// task is unassigned only when it has at least one assignment and none of them has
			// both a Resource and a Task, so a task with zero assignments reports false.
			get
			{
				// reset
				_IsUnassigned = false;

				if (!IsNull && !Summary.Bool)
				{
					var isUnassigned = ResourceAssignments.Count > 0;
					if (isUnassigned)
					{
						foreach (ResourceAssignment ra in ResourceAssignments)
						{
							if (ra.Resource != null && ra.Task != null)
							{
								isUnassigned = false;
								break;
							}
						}
					}

					_IsUnassigned = isUnassigned;
				}
				return _IsUnassigned;
			}
		}

		/// <summary>
		/// Sorts a shallow copy, so the order of m_assignments itself is left unchanged.
		/// </summary>
		public ArrayList ResourceAssignmentsSorted()
		{
			ArrayList _return = (ArrayList)m_assignments.Clone();
			_return.Sort(new ResourceAssignmentComparer());

			return _return;
		}


		/// <summary>
		/// A DrawStart of 0 counts as unset. Otherwise repeated calls keep the smallest start and
		/// the largest finish, so the span only widens, while offset and height are overwritten
		/// each time.
		/// </summary>
		public void SetDrawProps(int mDS, int mDF, MPPPoint mDO, int mDH, bool mMilestone)
		{
			if (DrawStart == 0)
			{
				DrawStart = mDS;
			}
			else
			{
				if (DrawStart > mDS)
				{
					DrawStart = mDS;
				}
			}
			if (DrawFinish < mDF)
			{
				DrawFinish = mDF;
			}
			DrawOffset = mDO;
			DrawHeight = mDH;
			// Milestones widen by 5 on each side; for example, 100..100 becomes 95..105.
			if (mMilestone)
			{
				DrawStart -= 5;
				DrawFinish += 5;
			}
		}
		/// <summary>
		/// Moves whole days and skips Saturdays and Sundays, going backward for negative counts.
		/// Friday + 1 lands on Monday, and Monday - 2 lands on the previous Thursday. A count of 0
		/// returns the date unchanged.
		/// </summary>
		private DateTime AddDays(DateTime date, int days)
		{
			int direction = days > 0 ? 1 : -1;
			days *= direction;
			long tks = date.Ticks;
			long ticksPerDay = TimeSpan.TicksPerDay;
			for (int i = 0; i < days; i++)
			{
				tks += (ticksPerDay * direction);
				int dow = MPXCalendar.GetDayOfWeekFromTicks(tks);
				// A step that lands on a weekend keeps moving in the same direction until it
				// reaches a weekday, and that extra move does not use up a counted day.
				while (dow == (int)DayOfWeek.Saturday ||
						dow == (int)DayOfWeek.Sunday)
				{
					tks += (ticksPerDay * direction);
					dow = MPXCalendar.GetDayOfWeekFromTicks(tks);
				}
			}

			return new DateTime(tks);
		}
		/// <summary>
		/// mStyleFrom picks the date used for the bar start and mStyleTo the date for its finish.
		/// Most cases give days since EarliestStart, while the Metrics cases copy values already
		/// stored as offsets. A code with no case leaves that end NaN, which makes the method
		/// return false.
		/// </summary>
		public static bool SetDrawStartFinish(Task mTask, out double mStart, out double mFinish, int mStyleFrom, int mStyleTo, float mStep, bool mShowDeadline)
		{
			mStart = double.NaN;
			mFinish = double.NaN;
			switch (mStyleFrom)
			{
				case 52: mStart = (mTask.Start1.Date - mTask.EarliestStart).TotalDays; break;
				case 55: mStart = (mTask.Start2.Date - mTask.EarliestStart).TotalDays; break;
				case 58: mStart = (mTask.Start3.Date - mTask.EarliestStart).TotalDays; break;
				case 61: mStart = (mTask.Start4.Date - mTask.EarliestStart).TotalDays; break;
				case 64: mStart = (mTask.Start5.Date - mTask.EarliestStart).TotalDays; break;
				case 282: mStart = (mTask.Start6.Date - mTask.EarliestStart).TotalDays; break;
				case 284: mStart = (mTask.Start7.Date - mTask.EarliestStart).TotalDays; break;
				case 286: mStart = (mTask.Start8.Date - mTask.EarliestStart).TotalDays; break;
				case 288: mStart = (mTask.Start9.Date - mTask.EarliestStart).TotalDays; break;
				case 53: mStart = (mTask.Finish1.Date - mTask.EarliestStart).TotalDays; break;
				case 56: mStart = (mTask.Finish2.Date - mTask.EarliestStart).TotalDays; break;
				case 59: mStart = (mTask.Finish3.Date - mTask.EarliestStart).TotalDays; break;
				case 62: mStart = (mTask.Finish4.Date - mTask.EarliestStart).TotalDays; break;
				case 65: mStart = (mTask.Finish5.Date - mTask.EarliestStart).TotalDays; break;
				case 283: mStart = (mTask.Finish6.Date - mTask.EarliestStart).TotalDays; break;
				case 285: mStart = (mTask.Finish7.Date - mTask.EarliestStart).TotalDays; break;
				case 287: mStart = (mTask.Finish8.Date - mTask.EarliestStart).TotalDays; break;
				case 289: mStart = (mTask.Finish9.Date - mTask.EarliestStart).TotalDays; break;
				case 37: mStart = (mTask.EarlyStart.Date - mTask.EarliestStart).TotalDays; break;
				case 38: mStart = (mTask.EarlyFinish.Date - mTask.EarliestStart).TotalDays; break;
				case 39: mStart = (mTask.LateStart.Date - mTask.EarliestStart).TotalDays; break;
				case 40: mStart = (mTask.LateFinish.Date - mTask.EarliestStart).TotalDays; break;
				case 42: mStart = (mTask.ActualFinish.Date - mTask.EarliestStart).TotalDays; break;
				case 32:
					// Start is the actual start plus the completed share of the actual
					// start-to-finish span. For example, 10 days after EarliestStart with a 4-day
					// span at 50% gives 12.
					mStart = (mTask.ActualStart.Date - mTask.EarliestStart).TotalDays;
					mStart += (mTask.ActualFinish.Date - mTask.ActualStart.Date).TotalDays * (double)mTask.PercentComplete.Percent / 100;
					break;
				case 119:
				case 372: mStart = mTask.Metrics.CompleteThrough; break;
				// Used only when total slack is negative: the start moves back that many working
				// days from Start, with the slack truncated to an int. Otherwise the start stays
				// NaN.
				case 116: if (mTask.TotalSlack.Duration < 0) { mStart = (mTask.AddDays(mTask.Start.Date, (int)mTask.TotalSlack.Duration) - mTask.EarliestStart).TotalDays; } break;
				case 35: mStart = mTask.Metrics.Start; break;
				case 41: mStart = (mTask.ActualStart.Date - mTask.EarliestStart).TotalDays; break;
				case 36: mStart = mTask.Metrics.Finish; break;
				case 437: mStart = mTask.Metrics.Deadline; break;
				case 1283: mStart = (mTask.ScheduledStart.Date - mTask.EarliestStart).TotalDays; break;
				case 1284: mStart = (mTask.ScheduledFinish.Date - mTask.EarliestStart).TotalDays; break;
				case 43:
				case 1299: mStart = mTask.Metrics.BaselineStart; break;
				case 44:
				case 1300: mStart = mTask.Metrics.BaselineFinish; break;
				case 482:
				case 1302: mStart = (mTask.Baseline1Start.Date - mTask.EarliestStart).TotalDays; break;
				case 483:
				case 1303: mStart = (mTask.Baseline1Finish.Date - mTask.EarliestStart).TotalDays; break;
				case 493:
				case 1305: mStart = (mTask.Baseline2Start.Date - mTask.EarliestStart).TotalDays; break;
				case 494:
				case 1306: mStart = (mTask.Baseline2Finish.Date - mTask.EarliestStart).TotalDays; break;
				case 504:
				case 1308: mStart = (mTask.Baseline3Start.Date - mTask.EarliestStart).TotalDays; break;
				case 505:
				case 1309: mStart = (mTask.Baseline3Finish.Date - mTask.EarliestStart).TotalDays; break;
				case 515:
				case 1311: mStart = (mTask.Baseline4Start.Date - mTask.EarliestStart).TotalDays; break;
				case 516:
				case 1312: mStart = (mTask.Baseline4Finish.Date - mTask.EarliestStart).TotalDays; break;
				case 526:
				case 1314: mStart = (mTask.Baseline5Start.Date - mTask.EarliestStart).TotalDays; break;
				case 527:
				case 1315: mStart = (mTask.Baseline5Finish.Date - mTask.EarliestStart).TotalDays; break;
				case 544:
				case 1317: mStart = (mTask.Baseline6Start.Date - mTask.EarliestStart).TotalDays; break;
				case 545:
				case 1318: mStart = (mTask.Baseline6Finish.Date - mTask.EarliestStart).TotalDays; break;
				case 555:
				case 1320: mStart = (mTask.Baseline7Start.Date - mTask.EarliestStart).TotalDays; break;
				case 556:
				case 1321: mStart = (mTask.Baseline7Finish.Date - mTask.EarliestStart).TotalDays; break;
				case 566:
				case 1323: mStart = (mTask.Baseline8Start.Date - mTask.EarliestStart).TotalDays; break;
				case 567:
				case 1324: mStart = (mTask.Baseline8Finish.Date - mTask.EarliestStart).TotalDays; break;
				case 577:
				case 1326: mStart = (mTask.Baseline9Start.Date - mTask.EarliestStart).TotalDays; break;
				case 578:
				case 1327: mStart = (mTask.Baseline9Finish.Date - mTask.EarliestStart).TotalDays; break;
				case 588:
				case 1329: mStart = (mTask.Baseline10Start.Date - mTask.EarliestStart).TotalDays; break;
				case 589:
				case 1330: mStart = (mTask.Baseline10Finish.Date - mTask.EarliestStart).TotalDays; break;
			}
			switch (mStyleTo)
			{
				case 52: mFinish = (mTask.Start1.Date - mTask.EarliestStart).TotalDays; break;
				case 55: mFinish = (mTask.Start2.Date - mTask.EarliestStart).TotalDays; break;
				case 58: mFinish = (mTask.Start3.Date - mTask.EarliestStart).TotalDays; break;
				case 61: mFinish = (mTask.Start4.Date - mTask.EarliestStart).TotalDays; break;
				case 64: mFinish = (mTask.Start5.Date - mTask.EarliestStart).TotalDays; break;
				case 282: mFinish = (mTask.Start6.Date - mTask.EarliestStart).TotalDays; break;
				case 284: mFinish = (mTask.Start7.Date - mTask.EarliestStart).TotalDays; break;
				case 286: mFinish = (mTask.Start8.Date - mTask.EarliestStart).TotalDays; break;
				case 288: mFinish = (mTask.Start9.Date - mTask.EarliestStart).TotalDays; break;
				case 53: mFinish = (mTask.Finish1.Date - mTask.EarliestStart).TotalDays; break;
				case 56: mFinish = (mTask.Finish2.Date - mTask.EarliestStart).TotalDays; break;
				case 59: mFinish = (mTask.Finish3.Date - mTask.EarliestStart).TotalDays; break;
				case 62: mFinish = (mTask.Finish4.Date - mTask.EarliestStart).TotalDays; break;
				case 65: mFinish = (mTask.Finish5.Date - mTask.EarliestStart).TotalDays; break;
				case 283: mFinish = (mTask.Finish6.Date - mTask.EarliestStart).TotalDays; break;
				case 285: mFinish = (mTask.Finish7.Date - mTask.EarliestStart).TotalDays; break;
				case 287: mFinish = (mTask.Finish8.Date - mTask.EarliestStart).TotalDays; break;
				case 289: mFinish = (mTask.Finish9.Date - mTask.EarliestStart).TotalDays; break;
				case 37: mFinish = (mTask.EarlyStart.Date - mTask.EarliestStart).TotalDays; break;
				case 38: mFinish = (mTask.EarlyFinish.Date - mTask.EarliestStart).TotalDays; break;
				case 39: mFinish = (mTask.LateStart.Date - mTask.EarliestStart).TotalDays; break;
				case 40: mFinish = (mTask.LateFinish.Date - mTask.EarliestStart).TotalDays; break;
				case 42: mFinish = (mTask.ActualFinish.Date - mTask.EarliestStart).TotalDays; break;
				case 32:
					// Here the completed share comes from ActualDuration.Duration, not from the
					// date span. For example, a duration of 6 at 50% adds 3 to the actual start
					// offset.
					mFinish = (mTask.ActualStart.Date - mTask.EarliestStart).TotalDays;
					mFinish += (double)mTask.ActualDuration.Duration * (double)mTask.PercentComplete.Percent / 100;
					break;
				case 21:
					// The free slack is copied and converted to days before AddDays, and the int
					// cast truncates it, so 2.5 days becomes 2. A null FreeSlack leaves the finish
					// NaN.
					if (mTask.FreeSlack != null)
					{
						MPPDuration freeSlack = new MPPDuration(mTask.ParentFile, mTask.FreeSlack);
						freeSlack.ChangeUnits(TimeUnitsEnum.DAYS);
						mFinish = (mTask.AddDays(mTask.Finish.Date, (int)freeSlack.Duration) - mTask.EarliestStart).TotalDays;
					}
					break;
				case 22:
					// Positive total slack only, added as working days after Finish without any
					// unit conversion.
					if (mTask.TotalSlack.Duration > 0)
					{
						mFinish = (mTask.AddDays(mTask.Finish.Date, (int)mTask.TotalSlack.Duration) - mTask.EarliestStart).TotalDays;
					}
					break;
				case 35: mFinish = mTask.Metrics.Start; break;
				case 1283: mFinish = (mTask.ScheduledStart.Date - mTask.EarliestStart).TotalDays; break;
				case 1284: mFinish = (mTask.ScheduledFinish.Date - mTask.EarliestStart).TotalDays; break;
				case 41: mFinish = (mTask.ActualStart.Date - mTask.EarliestStart).TotalDays; break;
				case 36: mFinish = mTask.Metrics.Finish; break;
				case 119:
				case 372:
					// An unset CompleteThrough (DateTime.MinValue) gives a zero-length bar ending
					// at the computed start.
					if (mTask.CompleteThrough == DateTime.MinValue)
						mFinish = mStart;
					else
						mFinish = (mTask.CompleteThrough - mTask.EarliestStart).TotalDays;
					break;
				case 437: mFinish = mTask.Metrics.Deadline; break;
				case 43:
				case 1299: mFinish = mTask.Metrics.BaselineStart; break;
				case 44:
				case 1300: mFinish = mTask.Metrics.BaselineFinish; break;
				case 482:
				case 1302: mFinish = (mTask.Baseline1Start.Date - mTask.EarliestStart).TotalDays; break;
				case 483:
				case 1303: mFinish = (mTask.Baseline1Finish.Date - mTask.EarliestStart).TotalDays; break;
				case 493:
				case 1305: mFinish = (mTask.Baseline2Start.Date - mTask.EarliestStart).TotalDays; break;
				case 494:
				case 1306: mFinish = (mTask.Baseline2Finish.Date - mTask.EarliestStart).TotalDays; break;
				case 504:
				case 1308: mFinish = (mTask.Baseline3Start.Date - mTask.EarliestStart).TotalDays; break;
				case 505:
				case 1309: mFinish = (mTask.Baseline3Finish.Date - mTask.EarliestStart).TotalDays; break;
				case 515:
				case 1311: mFinish = (mTask.Baseline4Start.Date - mTask.EarliestStart).TotalDays; break;
				case 516:
				case 1312: mFinish = (mTask.Baseline4Finish.Date - mTask.EarliestStart).TotalDays; break;
				case 526:
				case 1314: mFinish = (mTask.Baseline5Start.Date - mTask.EarliestStart).TotalDays; break;
				case 527:
				case 1315: mFinish = (mTask.Baseline5Finish.Date - mTask.EarliestStart).TotalDays; break;
				case 544:
				case 1317: mFinish = (mTask.Baseline6Start.Date - mTask.EarliestStart).TotalDays; break;
				case 545:
				case 1318: mFinish = (mTask.Baseline6Finish.Date - mTask.EarliestStart).TotalDays; break;
				case 555:
				case 1320: mFinish = (mTask.Baseline7Start.Date - mTask.EarliestStart).TotalDays; break;
				case 556:
				case 1321: mFinish = (mTask.Baseline7Finish.Date - mTask.EarliestStart).TotalDays; break;
				case 566:
				case 1323: mFinish = (mTask.Baseline8Start.Date - mTask.EarliestStart).TotalDays; break;
				case 567:
				case 1324: mFinish = (mTask.Baseline8Finish.Date - mTask.EarliestStart).TotalDays; break;
				case 577:
				case 1326: mFinish = (mTask.Baseline9Start.Date - mTask.EarliestStart).TotalDays; break;
				case 578:
				case 1327: mFinish = (mTask.Baseline9Finish.Date - mTask.EarliestStart).TotalDays; break;
				case 588:
				case 1329: mFinish = (mTask.Baseline10Start.Date - mTask.EarliestStart).TotalDays; break;
				case 589:
				case 1330: mFinish = (mTask.Baseline10Finish.Date - mTask.EarliestStart).TotalDays; break;
				default: break;
			}
			// When both codes are the one mapped to Metrics.Deadline and deadlines are not shown,
			// nothing is drawn.
			if (!mShowDeadline && mStyleFrom == 437 && mStyleFrom == mStyleTo) { mStart = double.NaN; mFinish = double.NaN; }
			// Two different codes that resolve to the same offset give a zero-width bar, which is
			// dropped unless the task is a milestone.
			if (mStyleFrom != mStyleTo && mStart == mFinish && !(bool)mTask.Milestone)
			{
				if (mStyleFrom != 437 || mStyleFrom != mStyleTo) { mStart = double.NaN; mFinish = double.NaN; }
			}
			// Bars lying entirely before EarliestStart are dropped; a bar with only one negative
			// end is kept.
			if (mStart < 0 && mFinish < 0) { mStart = double.NaN; mFinish = double.NaN; }
			// Scaling happens after the checks above, so those checks compare days. For example, 3
			// days with mStep 20 gives 60.
			if (!double.IsNaN(mStart)) mStart = mStart * mStep;
			if (!double.IsNaN(mFinish)) mFinish = mFinish * mStep;
			return !double.IsNaN(mStart) && !double.IsNaN(mFinish);
		}

		/// <summary>
		/// Positions are taken relative to the view. A start on or before the view start is placed
		/// at 0, and a finish past the view end is cut to the view's FinishDate.
		/// </summary>
		public bool SetDrawStartFinish(out double mStart, out double mFinish, DateTime StartDate, DateTime FinishDate, float mStep, ViewData mView)
		{
			mStart = double.NaN;
			mFinish = double.NaN;
			if (StartDate <= mView.StartDate)
			{
				mStart = 0;
			}
			else
			{
				mStart = (StartDate - mView.StartDate).TotalDays;
			}
			if (FinishDate > mView.FinishDate)
			{
				FinishDate = mView.FinishDate;
			}
			mFinish = (FinishDate - mView.StartDate).TotalDays;

			if (!double.IsNaN(mStart)) mStart = mStart * mStep;
			if (!double.IsNaN(mFinish))
			{
				mFinish = mFinish * mStep;
				// A scaled finish more than one unit past the start is pulled back by 1; for
				// example, 40..100 becomes 40..99, while 40..40.5 is unchanged.
				if (mFinish > mStart + 1) mFinish = mFinish - 1;
			}

			return !double.IsNaN(mStart) && !double.IsNaN(mFinish);
		}

		/// <summary>
		/// Uses the stored Metrics start and finish directly. These stay NaN from Init, and this
		/// returns false, until the metrics are assigned.
		/// </summary>
		private bool SetDrawStartFinish(Task mTask, out double mStart, out double mFinish, float mStep)
		{
			mStart = mTask.Metrics.Start;
			mFinish = mTask.Metrics.Finish;
			if (mStart < 0 && mFinish < 0) { mStart = double.NaN; mFinish = double.NaN; }
			if (!double.IsNaN(mStart))
				mStart = mStart * mStep;
			if (!double.IsNaN(mFinish))
				mFinish = mFinish * mStep;
			return !double.IsNaN(mStart) && !double.IsNaN(mFinish);
		}

		/// <summary>
		/// A task passes only when both the show-type and hide-type checks accept it.
		/// </summary>
		public static bool CheckStyleGantt(Task mTask, long mShowType, long mHideType)
		{
			return CheckStyleGanttShow(mTask, mShowType) && CheckStyleGanttHide(mTask, mHideType);
		}
	}
}
