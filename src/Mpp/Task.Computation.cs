/*
 * Computes schedule dates for tasks in a project file. It covers scheduled start and finish for
 * manually scheduled tasks, scheduled dates rolled up from children for summaries, and late dates
 * from a backward pass over successor relations. Helpers collect descendants and predecessor or
 * successor relations, leave out tasks with placeholders, and climb the ParentTask chain to pick
 * up relations held by summary ancestors. The static SetLateDatesPDM clears hasSuccessorDeadline
 * on every task before calling the per-task SetLateDatesPDM in enumeration order, so a flag set on
 * a predecessor only takes effect if that predecessor is processed later. Early dates must already
 * be present, because scheduled and late dates are built from EarlyStart/EarlyFinish and from
 * successors' LateStart/LateFinish.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.Mpp
{
    public partial class Task : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        #region Public Methods

        /// <summary>
        /// Picks the scheduled start and finish of a manual task by priority: actual dates first,
        /// then a must-start-on or must-finish-on constraint, otherwise an anchor from the
        /// hierarchy or predecessors that the soft constraints then adjust. Null and auto-scheduled
        /// tasks are left untouched.
        /// </summary>
        public void CalculateScheduledDatesForManual()
        {
            if (IsNull || !IsManual)
                return;

            // The project start is the default anchor; finish stays MinValue until a branch sets
            // it, and the fallback near the end then derives it from the start plus the duration.
            DateTime start = ParentFile.ProjectHeader.StartDate;
            DateTime finish = DateTime.MinValue;
            bool setStart = false;
            bool setFinish = false;

            // An actual finish is only used together with an actual start. With an actual start
            // alone, finish remains MinValue and is later computed as start plus duration.
            if (ActualStart.Date != DateTime.MinValue)
            {
                start = ActualStart.Date;
                setStart = true;
                if (ActualFinish.Date != DateTime.MinValue)
                {
                    finish = ActualFinish.Date;
                    setFinish = true;
                }
            }
            else if (ConstraintType.Type == ConstraintTypeEnum.MUST_START_ON)
            {
                start = ConstraintDate.Date;
                // Only the start counts as fixed here; the finish is derived by offsetting the
                // constraint date by the task duration.
                finish = GetDateStartingFrom(start, Duration.Span());
                setStart = true;
            }
            else if (ConstraintType.Type == ConstraintTypeEnum.MUST_FINISH_ON)
            {
                finish = ConstraintDate.Date;
                // The negated duration walks backwards from the fixed finish to get the start.
                start = GetDateStartingFrom(finish, Duration.Span().Negate());
                setFinish = true;
            }

            // This runs only when no actual date and no hard constraint fixed a date; the start
            // comes from the parent, the children or the predecessors instead.
            if (!(setStart || setFinish))
            {
                var calendar = GetCalendar();
                // Under an auto-scheduled parent the anchor is moved onto a calendar start time
                // through getStart.
                if (ParentTask != null && !ParentTask.IsManual && !setStart)
                    start = calendar.getStart(start);

                var manualParent = GetManualParent();
                // A manual parent whose start, finish and duration are all placeholders does not
                // anchor the child. Any other manual parent's scheduled start replaces the anchor.
                if (manualParent != null)
                    if (!(manualParent.PlaceholderStart && manualParent.PlaceholderFinish && manualParent.PlaceholderDuration))
                        start = manualParent.ScheduledStart.Date;
                finish = GetDateStartingFrom(start, Duration.Span());
                // A summary spans its children's early dates, skipping inactive children and
                // children whose start, finish and duration are all placeholders. The span can
                // only widen the anchor range: start moves only earlier and finish only later.
                if (Summary)
                {
                    foreach (var childTask in ChildTasks)
                    {
                        if (childTask.IsNull || childTask.Active != null && !childTask.Active.Bool)
                            continue;

                        if (childTask.PlaceholderStart && childTask.PlaceholderFinish && childTask.PlaceholderDuration)
                            continue;

                        if (childTask.EarlyStart.Date < start)
                            start = childTask.EarlyStart.Date;
                        if (childTask.EarlyFinish.Date > finish)
                            finish = childTask.EarlyFinish.Date;
                    }
                }
                else
                {
                    bool startDateSet = false;
                    bool hasFinish = false;
                    // A non-summary task takes its early dates from ComputeEarlyDatesPDM. A
                    // MinValue result means nothing was computed, and the anchor dates are kept.
                    ComputeEarlyDatesPDM(out var computedEarlyStartDate, out var computedEarlyFinishDate, ref startDateSet,
                        out hasFinish, start, finish, false);
                    if (computedEarlyStartDate != DateTime.MinValue)
                    {
                        start = computedEarlyStartDate;
                        finish = computedEarlyFinishDate;
                    }
                }

                // Soft constraints are applied after the anchor is chosen. For example, a
                // start-no-earlier-than constraint on Wednesday with a computed Monday start moves
                // the start to Wednesday and recomputes the finish from the duration. The hard
                // constraints were handled earlier and are not repeated here.
                switch (ConstraintType.Type)
                {
                    case ConstraintTypeEnum.START_NO_EARLIER_THAN:
                        if (start < ConstraintDate.Date)
                        {
                            start = ConstraintDate.Date;
                            finish = GetDateStartingFrom(start, Duration.Span());
                        }
                        break;
                    case ConstraintTypeEnum.START_NO_LATER_THAN:
                        if (start > ConstraintDate.Date)
                        {
                            start = ConstraintDate.Date;
                            finish = GetDateStartingFrom(start, Duration.Span());
                        }
                        break;
                    case ConstraintTypeEnum.FINISH_NO_EARLIER_THAN:
                        if (finish < ConstraintDate.Date)
                        {
                            finish = ConstraintDate.Date;
                            start = GetDateStartingFrom(finish, Duration.Span().Negate());
                        }
                        break;
                    case ConstraintTypeEnum.FINISH_NO_LATER_THAN:
                        if (finish > ConstraintDate.Date)
                        {
                            finish = ConstraintDate.Date;
                            start = GetDateStartingFrom(finish, Duration.Span().Negate());
                        }
                        break;
                }
            }

            // A start still at MinValue or MaxValue means no source produced a date, so the task's
            // own early dates are used.
            if (start == DateTime.MinValue || start == DateTime.MaxValue)
            {
                start = EarlyStart.Date;
                finish = EarlyFinish.Date;
            }

            // Covers the actual-start-only case and the case where only a start was fixed.
            if (finish == DateTime.MinValue || finish == DateTime.MaxValue)
                finish = GetDateStartingFrom(start, Duration.Span());

            // When ScheduledStart is the same object as Start (auto tasks share them), a new
            // MPPDate is assigned so that writing the scheduled date does not also move Start.
            // Otherwise the existing object is changed in place.
            if (IsManual && (ReferenceEquals(ScheduledStart, Start) && !PlaceholderStart))
                ScheduledStart = new MPPDate(ParentFile, start);
            else
                ScheduledStart.Date = start;
            if (IsManual && ReferenceEquals(ScheduledFinish, Finish) && !PlaceholderFinish)
                ScheduledFinish = new MPPDate(ParentFile, finish);
            else
                ScheduledFinish.Date = finish;
        }

        /// <summary>
        /// Collects descendants, but only descends into children that are manual summaries. A child
        /// is left out only when it is a manual summary with placeholder start, finish and duration
        /// all set; such a child's own descendants are still collected.
        /// </summary>
        public List<Task> GetAllSubtasksPDMTest()
        {
            List<Task> tasks = new List<Task>();
            foreach (var childTask in ChildTasks)
            {
                if(!childTask.IsManual || !childTask.Summary || !childTask.PlaceholderStart || !childTask.PlaceholderFinish || !childTask.PlaceholderDuration)
                    tasks.Add(childTask);
                if (childTask.IsManual && childTask.Summary)
                    tasks.AddRange(childTask.GetAllSubtasksPDMTest());
            }
            return tasks;
        }

        /// <summary>
        /// Depth-first, parent before descendants. Unless includePlaceholders is set, a child with
        /// a placeholder is listed only if both its manual start text and manual finish text are
        /// null. The recursion continues below excluded children either way.
        /// </summary>
        public List<Task> GetAllSubtasksPDM(bool includePlaceholders = false)
        {
            List<Task> tasks = new List<Task>();
            foreach (var childTask in ChildTasks)
            {
                if (includePlaceholders || !childTask.HasPlaceholder || childTask.HasPlaceholder && childTask.ManualStartText == null && childTask.ManualFinishText == null)
                    tasks.Add(childTask);
                tasks.AddRange(childTask.GetAllSubtasksPDM(includePlaceholders));
            }
            return tasks;
        }

        /// <summary>
        /// Every descendant in depth-first order, each parent before its own subtree, with no
        /// filtering.
        /// </summary>
        public List<Task> GetAllChildrenPDM()
        {
            List<Task> tasks = new List<Task>();
            foreach (var childTask in ChildTasks)
            {
                tasks.Add(childTask);
                tasks.AddRange(childTask.GetAllChildrenPDM());
            }

            return tasks;
        }

        public List<MPPRelation> GetAllPredecessors2PDM()
        {
            // Predecessors that come from summary tasks are included as well,
            // as Microsoft does when it computes CPM calculations on files
            // with manual tasks and placeholders.
            List<MPPRelation> predecessors = new List<MPPRelation>();

            foreach (MPPRelation relation in Predecessors)
            {
                // Relations to tasks with placeholders never take part in the pass.
                if (!relation.RelTask.HasPlaceholder)
                {
                    predecessors.Add(relation);
                }
            }

            // Climbs the ancestors, stopping at the root with ID 0 or at the first manual
            // ancestor. Each auto-scheduled ancestor's non-placeholder predecessors are appended
            // after the task's own.
            for (Task summary_parent = ParentTask; summary_parent != null && summary_parent.ID != 0; summary_parent = summary_parent.ParentTask)
            {
                if (summary_parent.IsManual)  // stop now !  messy nested Project
                    break;
                if (summary_parent.Predecessors.Count() > 0 && !summary_parent.IsManual)
                {
                    foreach (MPPRelation relation in summary_parent.Predecessors)
                    {
                        if (!relation.RelTask.HasPlaceholder)
                            predecessors.Add(relation);
                    }
                }
            }

            return predecessors;
        }

        public List<MPPRelation> GetAllSuccessors2PDM()
        {
            // Successor tasks that come from summary tasks are included as well,
            // as Microsoft does when it computes CPM calculations on files
            // with manual tasks and placeholders.
            List<MPPRelation> successors = new List<MPPRelation>();

            foreach (MPPRelation relation in Successors)
            {
                if (!relation.RelTask.HasPlaceholder)
                {
                    successors.Add(relation);
                }
            }

            // Unlike the predecessor walk, this goes up to the root with no manual check. It stops
            // after the first ancestor that contributes at least one non-placeholder successor, so
            // only the nearest such summary's successors are added.
            for (Task summary_parent = ParentTask; summary_parent != null; summary_parent = summary_parent.ParentTask)
            {
                bool found = false;
                if (summary_parent.Successors.Count() > 0)
                {
                    foreach (MPPRelation relation in summary_parent.Successors)
                    {
                        if (!relation.RelTask.HasPlaceholder)
                        {
                            found = true;
                            successors.Add(relation);
                        }
                    }
                }
                if (found)
                    break;
            }

            return successors;
        }

        /// <summary>
        /// Compares by UniqueID along the ancestor chain only, so a task is never reported as a
        /// subtask of itself.
        /// </summary>
        internal bool IsSubtaskOf(Task task)
        {
            for (Task parent = ParentTask; parent != null; parent = parent.ParentTask)
            {
                if (task.UniqueID == parent.UniqueID)
                    return true;
            }
            return false;
        }

        #endregion

        #region Computation

        /// <summary>
        /// Copies only the file, the parent and the two identifiers; every other member of the copy
        /// keeps its default value.
        /// </summary>
        public object Clone()
        {
            var taskClone = new Task()
            {
                ParentFile = this.ParentFile,
                ParentTask = this.ParentTask,
                UniqueID = this.UniqueID,
                ID = this.ID
            };
            return taskClone;
        }

        /// <summary>
        /// Copies values by numeric field index through the MPPFields getter and setter. ParentFile
        /// is set before the setters run so they see the owning file. The copy holds whatever those
        /// indices cover.
        /// </summary>
        public Task CloneTask()
        {
            var taskClone = new Task()
            {
                ParentFile = this.ParentFile
            };

            for (int i = 0; i <= 1335; ++i)
            {
                var srcValue = MPPFields.GetTaskPropertyValue(i, this);
                MPPFields.SetTaskPropertyValue(i, taskClone, srcValue);
            }

            return taskClone;
        }

        /// <summary>
        /// A task counts as fixed when it is a subproject itself or belongs to one.
        /// </summary>
        public bool IsFixed => IsSubproject || IsSubprojectTask;

        /// <summary>
        /// Rejects in order: the same task; a task for which this task is an ancestor (compared by
        /// ID); a link that leaves the normalized predecessor text unchanged when task.ID is
        /// appended; and any cycle reported by CheckForCicles.
        /// </summary>
        public bool CanBePredecessorOf(Task task)
        {
            if (this == task)
                return false;

            var ancestorIds = new HashSet<int>();
            var parent = task.ParentTask;
            while (parent != null)
            {
                ancestorIds.Add(parent.ID);
                parent = parent.ParentTask;
            }
            if (ancestorIds.Contains(this.ID))
                return false;

            // If the ID is already listed, parsing the extended text gives back the same string,
            // and the link is refused as adding nothing.
            var pred = new MPPRelationList(m_parentfile, m_Predecessors.ToString() + "," + task.ID);
            if (pred.ToString() == m_Predecessors.ToString())
                return false;

            if (m_parentfile.CheckForCicles(task, this))
                return false;

            return true;
        }

        /// <summary>
        /// Membership is decided by the Contains of the other task's predecessor collection.
        /// </summary>
        public bool IsPredecessorOf(Task task)
        {
            return task.Predecessors.Contains(this);
        }

        /// <summary>
        /// Mirrors CanBePredecessorOf on the successor text, but passes the two tasks to
        /// CheckForCicles in the opposite order.
        /// </summary>
        public bool CanBeSuccessorOf(Task task)
        {
            if (this == task)
                return false;

            var ancestorIds = new HashSet<int>();
            var parent = task.ParentTask;
            while (parent != null)
            {
                ancestorIds.Add(parent.ID);
                parent = parent.ParentTask;
            }
            if (ancestorIds.Contains(this.ID))
                return false;

            var succ = new MPPRelationList(m_parentfile, m_Successors.ToString() + "," + task.ID);
            if (succ.ToString() == m_Successors.ToString())
                return false;

            if (m_parentfile.CheckForCicles(this, task))
                return false;

            return true;
        }

        public bool IsSuccessorOf(Task task)
        {
            return task.Successors.Contains(this);
        }

        /// <summary>
        /// Recomputes early dates from predecessors with a MinValue start anchor and the current
        /// early finish. It writes the result to both the visible and the early dates, and keeps
        /// the previous dates when nothing was computed.
        /// </summary>
        private void ChangeEarlyDatesForManual()
        {
            var startDate = DateTime.MinValue;
            var finishDate = DateTime.MinValue;
            bool startDateSet = false;
            bool finishDateSet = false;

            ComputeEarlyDatesPDM(out startDate, out finishDate, ref startDateSet, out finishDateSet, DateTime.MinValue,
                                     m_EarlyFinish, false);

            if (startDate != DateTime.MinValue)
            {
                m_Start.Date = m_EarlyStart.Date = startDate;
                m_Finish.Date = m_EarlyFinish.Date = finishDate;
            }

            // For a task with progress and an actual start, the actual start follows the new
            // start, and SetMetrics then refreshes the values that depend on it.
            if(PercentComplete!=null && PercentComplete.Percent!= System.Decimal.Zero
                && ActualStart!=null && ActualStart.Date!=DateTime.MinValue)
            {
                ActualStart.Date = Start.Date;
                SetMetrics(false, true);
            }
        }

        /// <summary>
        /// Sets scheduled dates: summaries roll up their children, other tasks copy early dates
        /// (late dates for as-late-as-possible). Auto tasks then share these objects as Start and
        /// Finish.
        /// </summary>
        internal void SetScheduledDatesPDM()
        {
            if (IsNull)
                return;
            if (IsSubproject)
                return;

            // Flatten manual parent Scheduled dates first before re-calculating them.
            // Do start dates
            if (this.Summary)
            {
                // MaxValue and MinValue are sentinels, so the first counted child always replaces
                // them. The values left after the loop show whether any child contributed.
                this.ScheduledStart.Date = DateTime.MaxValue;
                this.ScheduledFinish.Date = DateTime.MinValue;

                foreach (var childTask in this.ChildTasks)
                {
                    // Inactive children are skipped under an active summary; under an inactive
                    // summary they still count.
                    if (!childTask.IsActive && this.IsActive)
                        continue;

                    // Include child manual summaries which can have scheduled dates on start or finish
                    // but not on both, otherwise we may get odd results which were originating
                    // flawed dates upstream
                    if (childTask.IsManual && childTask.Summary)
                    {
                        // Without a placeholder start, the earlier of the child's early and
                        // scheduled start is used. For example, early start on the 5th and
                        // scheduled start on the 3rd give the 3rd.
                        if (!childTask.PlaceholderStart)
                        {
                            var tempDate = childTask.EarlyStart.Date > childTask.ScheduledStart.Date ?
                                childTask.ScheduledStart.Date : childTask.EarlyStart.Date;
                            if (this.ScheduledStart.Date > tempDate)
                                this.ScheduledStart.Date = tempDate;
                        }
                        else if (this.ScheduledStart.Date > childTask.ScheduledStart.Date)
                            this.ScheduledStart.Date = childTask.ScheduledStart.Date;
                        // Same rule on the finish side: the later of the child's early and
                        // scheduled finish.
                        if (!childTask.PlaceholderFinish)
                        {
                            var tempDate = childTask.EarlyFinish.Date < childTask.ScheduledFinish.Date ?
                                childTask.ScheduledFinish.Date : childTask.EarlyFinish.Date;
                            if (ScheduledFinish.Date < tempDate)
                                ScheduledFinish.Date = tempDate;
                        }
                        else if (this.ScheduledFinish.Date < childTask.ScheduledFinish.Date)
                            this.ScheduledFinish.Date = childTask.ScheduledFinish.Date;
                    }
                    else
                    {
                        // Auto children constrained as-late-as-possible contribute their late
                        // dates, since that is where they are scheduled.
                        var asLateAsPossible = !childTask.IsManual && childTask.ConstraintType.Type == ConstraintTypeEnum.AS_LATE_AS_POSSIBLE;
                        var start = asLateAsPossible ? childTask.LateStart.Date : childTask.EarlyStart.Date;
                        var finish = asLateAsPossible ? childTask.LateFinish.Date : childTask.EarlyFinish.Date;

                        //Handle external Predecessors having leveling delay
                        if (!asLateAsPossible && childTask.hasLevelingDelay)
                            start = start.Add(childTask.LevelingDelay.Span());

                        if (this.ScheduledStart.Date > start)
                            this.ScheduledStart.Date = start;
                        if (this.ScheduledFinish.Date < finish)
                            this.ScheduledFinish.Date = finish;
                    }
                }

                // A summary with no counted child falls back to its own early dates.
                if (ScheduledStart.Date == DateTime.MaxValue)
                    ScheduledStart.Date = EarlyStart.Date;
                if (ScheduledFinish.Date == DateTime.MinValue)
                    ScheduledFinish.Date = EarlyFinish.Date;
            }
            else if (this.ConstraintType.Type != ConstraintTypeEnum.AS_LATE_AS_POSSIBLE)
            {
                var start = EarlyStart.Date;
                var finish = EarlyFinish.Date;
                //Handle External Leveling Delay
                start = ComputeDelayedStartPDM(start, finish, null);
                ScheduledStart.Date = start;
                ScheduledFinish.Date = finish;
            }
            else
            {
                ScheduledStart.Date = LateStart.Date;
                ScheduledFinish.Date = LateFinish.Date;
            }
            // For auto tasks Start and Finish become the same objects as the scheduled dates.
            // CalculateScheduledDatesForManual checks this shared reference with ReferenceEquals.
            if (!IsManual)
            {
                Start = ScheduledStart;
                Finish = ScheduledFinish;
            }
        }

        /// <summary>
        /// Takes the late-date span of all descendants, placeholders included. Manual descendants
        /// contribute early dates and auto ones contribute late dates.
        /// </summary>
        private void GetLateDatesFromSubtasks(out DateTime start, out DateTime finish)
        {
            start = DateTime.MaxValue;
            // Finish starts at the task's own early finish, so it can only grow. Descendant
            // finishes at MaxValue are ignored.
            finish = EarlyFinish.Date;
            foreach (var subTask in GetAllSubtasksPDM(true))
            {
                DateTime subTaskStart, subTaskFinish;
                if (subTask.IsManual)
                {
                    subTaskStart = subTask.EarlyStart.Date;
                    subTaskFinish = subTask.EarlyFinish.Date;
                }
                else
                {
                    subTaskStart = subTask.LateStart.Date;
                    subTaskFinish = subTask.LateFinish.Date;
                }
                if (start > subTaskStart)
                    start = subTaskStart;
                if (finish < subTaskFinish && subTaskFinish < DateTime.MaxValue)
                    finish = subTaskFinish;
            }
            // The start is never earlier than the task's own early start; a start at MaxValue
            // means no descendant was found.
            if (start == DateTime.MaxValue || start < EarlyStart.Date)
                start = EarlyStart.Date;
            // Finish can only be MinValue here if EarlyFinish itself was MinValue.
            if (finish == DateTime.MinValue)
                finish = EarlyFinish.Date;
        }

        // API Used, keep public.
        public static void SetLateDatesPDM(MPPFile projectFile, IEnumerable<Task> tasks)
        {
            // Compute late dates on all tasks
            if (tasks.Count() == 0)
                return;

            // Clear the hasSuccessorDeadline flag
            foreach (var task in tasks)
                task.hasSuccessorDeadline = false;

            // Order matters: a task flags its predecessors, and they act on the flag only if they
            // come later in this sequence.
            foreach (var task in tasks)
                task.SetLateDatesPDM();
        }

        #region SetLateDatesPDM

        /// <summary>
        /// Backward pass for one task. Null, subproject and inactive tasks keep their current late
        /// dates.
        /// </summary>
        public void SetLateDatesPDM()
        {
            if (IsNull)
                return;
            if (IsSubproject)
                return;

            if (Active != null && !Active.Bool)
                return;

            var lateStart = LateStart.Date;
            var lateFinish = LateFinish.Date;
            var calendar = GetCalendar();
            // MppValue is treated as tenths of a minute; for example, 4800 gives a 480-minute
            // (8-hour) span.
            var span = TimeSpan.FromMinutes(Duration.MppValue / 10);

            if (Summary)
            {
                // A summary with placeholders takes the span of its manual descendants' early
                // dates, or its own early dates if there are none.
                if (HasPlaceholder)
                {
                    List<Task> manTasks = GetAllChildrenPDM().Where(task => task.IsManual).ToList();
                    if (!manTasks.Any())
                    {
                        lateStart = EarlyStart.Date;
                        lateFinish = EarlyFinish.Date;
                    }
                    else
                    {
                        lateStart = (DateTime)manTasks[0].EarlyStart;
                        lateFinish = (DateTime)manTasks[0].EarlyFinish;

                        foreach (Task mTask in manTasks)
                        {
                            if (lateStart > mTask.EarlyStart.Date)
                                lateStart = mTask.EarlyStart.Date;

                            if (lateFinish < mTask.EarlyFinish.Date)
                                lateFinish = mTask.EarlyFinish.Date;
                        }
                    }
                }
                else
                {
                    var subtasks = GetAllSubtasksPDM();
                    lateStart = DateTime.MaxValue;
                    lateFinish = EarlyFinish.Date;
                    // GetLateDatesFromSubtasks sets both values, replacing the assignments just
                    // above.
                    GetLateDatesFromSubtasks(out lateStart, out lateFinish);
                }
            }
            else
            {
                // A task with no effective successor ends at the project finish and starts one
                // duration earlier on the calendar. A completed task that has successors keeps its
                // current late dates.
                List<MPPRelation> relations = GetSuccessorsLateDates();
                if (relations.Count == 0)
                {
                    lateFinish = ParentFile.ProjectHeader.FinishDate;
                    lateStart = getDate(calendar, lateFinish, span.Negate(), false, true);
                }
                else if (!PercentComplete.IsCompleted)
                {
                    LateDatesFromSuccessors(calendar, span, ref lateStart, ref lateFinish, relations);
                }

                // A MaxValue start means no successor produced a date, for example because all of
                // them were complete. The project finish is used, capped by a manual parent's late
                // finish.
                if (lateStart == DateTime.MaxValue)
                {
                    lateFinish = ParentFile.ProjectHeader.FinishDate;
                    var pTask = GetManualParent();
                    if (pTask != null && pTask.LateFinish.Date < lateFinish)
                        lateFinish = pTask.LateFinish.Date;
                    lateStart = getDate(calendar, lateFinish, span.Negate(), false, true);
                }

                // Constraints override the successor result. Must-start-on and must-finish-on
                // always set both dates, while the no-earlier and no-later forms only move a date
                // that is out of range.
                if (m_ConstraintType.Type == ConstraintTypeEnum.MUST_START_ON)
                {
                    lateStart = (DateTime)m_ConstraintDate;
                    lateFinish = getDate(calendar, lateStart, span, false, true);
                }

                if (m_ConstraintType.Type == ConstraintTypeEnum.START_NO_EARLIER_THAN && lateStart < (DateTime)m_ConstraintDate)
                {
                    lateStart = (DateTime)m_ConstraintDate;
                    lateFinish = getDate(calendar, lateStart, span, false, true);
                }

                if (m_ConstraintType.Type == ConstraintTypeEnum.START_NO_LATER_THAN && lateStart > (DateTime)m_ConstraintDate)
                {
                    lateStart = (DateTime)m_ConstraintDate;
                    lateFinish = getDate(calendar, lateStart, span, false, true);
                }

                if (m_ConstraintType.Type == ConstraintTypeEnum.MUST_FINISH_ON)
                {
                    lateFinish = (DateTime)m_ConstraintDate;
                    lateStart = getDate(calendar, lateFinish, span.Negate(), false, true);
                }
                if (m_ConstraintType.Type == ConstraintTypeEnum.FINISH_NO_LATER_THAN && lateFinish > (DateTime)m_ConstraintDate)
                {
                    lateFinish = (DateTime)m_ConstraintDate;
                    lateStart = getDate(calendar, lateFinish, span.Negate(), false, true);
                }
            }

            // Auto, non-summary tasks with positive duration are snapped onto working times of
            // their calendar.
            if (!IsManual && !Summary && Duration.MppValue > 0)
            {
                lateStart = calendar.getStart(lateStart);
                lateFinish = calendar.getFinish(lateFinish);
            }

            LateStart.Date = lateStart;
            LateFinish.Date = lateFinish;

            if (!Summary)
            {
                // A non-summary late finish never goes past the project finish.
                if (LateFinish > ParentFile.ProjectHeader.FinishDate)
                {
                    LateFinish.Date = ParentFile.ProjectHeader.FinishDate;
                    LateStart.Date = getDate(calendar, LateFinish, span.Negate(), false, true);
                }

                // A deadline on an auto task caps the late finish, and the start is recomputed
                // from the duration. The flag this sets is passed on to the task's predecessors.
                if (!IsManual && Deadline != null && Deadline.Date != DateTime.MinValue && LateFinish.Date > Deadline.Date)
                {
                    LateFinish.Date = Deadline.Date;
                    LateStart.Date = getDate(calendar, LateFinish, m_Duration.Span().Negate(), false, true);

                    hasSuccessorDeadline = true;
                }

                //Need to handle predecessor deadlines as well.
                if (this.hasSuccessorDeadline)
                {
                    // Only auto predecessors inherit the flag; each one applies it when its own
                    // SetLateDatesPDM runs.
                    foreach (MPPRelation predecessor in Predecessors)
                    {
                        if (!predecessor.RelTask.IsManual)
                            predecessor.RelTask.hasSuccessorDeadline = true;
                    }
                }
                else if (LateFinish.Date < EarlyFinish.Date)
                {
                    // Task cannot start after it finishes, must mean it is critical
                    LateStart.Date = EarlyStart.Date;
                    LateFinish.Date = EarlyFinish.Date;
                }
            }
            else if (IsManual && !IsEmpty && LateFinish.Date < EarlyFinish.Date)
            {
                LateStart.Date = EarlyStart.Date;
                LateFinish.Date = EarlyFinish.Date;
            }

            // Auto tasks with any progress, and manual tasks only when complete, replace late
            // dates with actual ones. An actual finish also clears the critical flag.
            if ((!IsManual && PercentComplete.Percent > 0m) || (IsManual && PercentComplete.IsCompleted))
            {
                if (!Summary)
                {
                    if (m_ActualStart.Date != DateTime.MinValue)
                        m_LateStart.Date = m_ActualStart.Date;
                    if (m_ActualFinish.Date != DateTime.MinValue)
                    {
                        m_LateFinish.Date = m_ActualFinish.Date;
                        m_Critical.Bool = false;
                    }
                }
            }
        }

        /// <summary>
        /// Gathers the successor relations that drive the backward pass from this task and every
        /// ancestor. Start-start and start-finish links count only when they come from this task
        /// itself and it is auto-scheduled. Successors with placeholders are skipped.
        /// </summary>
        internal List<MPPRelation> GetSuccessorsLateDates()
        {
            Task task = this;
            List<MPPRelation> relations = new List<MPPRelation>();
            // Collect our Current Task's Successors and those of its Parents

            while (task != null)
            {
                foreach (var relation in task.Successors)
                {
                    if ((task.IsManual || task != this) && (relation.Type == RelationEnum.START_START || relation.Type == RelationEnum.START_FINISH))
                        continue;

                    if (relation.RelTask.HasPlaceholder)
                        continue;

                    relations.Add(relation);
                }
                task = task.ParentTask;
                if (task == null)
                    break;
            }
            return relations;
        }

        /// <summary>
        /// Keeps the most restrictive successor: start and finish are replaced only when a relation
        /// gives an earlier start (FS, SS, SF) or an earlier finish (FF). Fully complete successors
        /// are ignored. The lag is subtracted from the successor's date.
        /// </summary>
        private void LateDatesFromSuccessors(MPXCalendar calendar, TimeSpan span, ref DateTime start, ref DateTime finish, IEnumerable<MPPRelation> relations)
        {
            foreach (var relation in relations)
            {
                DateTime tStart = DateTime.MaxValue, tFinish = DateTime.MaxValue;

                if ((int)relation.RelTask.PercentComplete != 100)
                {
                    switch (relation.Type)
                    {
                        case RelationEnum.FINISH_START:
                            // An elapsed lag is plain clock arithmetic. Otherwise getDate applies
                            // the calendar and also adds back the successor's completed share; for
                            // example, 50% of an 8-hour successor with no lag moves the date 4
                            // working hours later.
                            if (relation.Duration.IsElapsed())
                                tFinish = relation.RelTask.LateStart.Date + TimeSpan.FromMinutes(-relation.Duration.MppValue / 10);
                            else
                                tFinish = getDate(calendar, relation.RelTask.LateStart,
                                    TimeSpan.FromMinutes(-relation.Duration.MppValue / 10) +
                                        TimeSpan.FromMinutes((double)relation.RelTask.PercentComplete.Percent / 100 *
                                                relation.RelTask.Duration.MppValue/10), false, true);
                            tStart = getDate(calendar, tFinish, span.Negate(), false, true);

                            if (start > tStart)
                            {
                                start = tStart;
                                finish = tFinish;
                            }
                            break;
                        case RelationEnum.START_START:
                            // A successor that has started, linked with zero or negative lag,
                            // places no limit on this task's start.
                            if ((int)relation.RelTask.PercentComplete > 0 && relation.Duration.MppValue <= 0d)
                                break;
                            if (relation.Duration.IsElapsed())
                                tStart = relation.RelTask.LateStart.Date + TimeSpan.FromMinutes(-relation.Duration.MppValue / 10);
                            else
                                tStart = getDate(calendar, relation.RelTask.LateStart,
                                    TimeSpan.FromMinutes(-relation.Duration.MppValue / 10) +
                                        TimeSpan.FromMinutes((double)relation.RelTask.PercentComplete.Percent / 100 *
                                                relation.RelTask.Duration.MppValue/10), false, true);
                            tFinish = getDate(calendar, tStart, span, false, true);

                            if (!(start > tStart)) break;
                            start = tStart;
                            finish = tFinish;
                            break;

                        case RelationEnum.START_FINISH:
                            // A start-finish link is ignored once the successor has any progress.
                            if ((int)relation.RelTask.PercentComplete > 0)
                                break;
                            if (relation.Duration.IsElapsed())
                                tStart = relation.RelTask.LateFinish.Date + TimeSpan.FromMinutes(-relation.Duration.MppValue / 10);
                            else
                                tStart = getDate(calendar, relation.RelTask.LateFinish, TimeSpan.FromMinutes(-relation.Duration.MppValue / 10), false, true);
                            tFinish = getDate(calendar, tStart, span, false, true);

                            if (!(start > tStart)) break;
                            start = tStart;
                            finish = tFinish;
                            break;
                        case RelationEnum.FINISH_FINISH:
                            if (relation.Duration.IsElapsed())
                                tFinish = relation.RelTask.LateFinish.Date + TimeSpan.FromMinutes(-relation.Duration.MppValue / 10);
                            else
                                tFinish = getDate(calendar, relation.RelTask.LateFinish,
                                    TimeSpan.FromMinutes(-relation.Duration.MppValue / 10), false, true);
                            tStart = getDate(calendar, tFinish, span.Negate(), false, true);

                            // Finish-finish compares finishes, and the result is capped at the
                            // project finish, with the start recomputed backwards from it.
                            if (finish > tFinish)
                            {
                                start = tStart;
                                finish = tFinish;

                                // It is quite possible the successor's late finish is beyond the projects allowable finish.
                                if (finish > ParentFile.ProjectHeader.FinishDate)
                                {
                                    finish = ParentFile.ProjectHeader.FinishDate;
                                    start = getDate(calendar, finish, span.Negate(), false, true);
                                }
                            }
                            break;
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
