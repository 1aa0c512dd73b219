/*
 * Computes scheduling values for a task in a project plan: rolled-up summary progress, early start
 * and finish dates from links, constraints and actual dates, an as-late-as-possible pass, and
 * start, finish, total and free slack. Static entry points loop over a task sequence and call the
 * instance routines. Those routines read dates already stored on predecessors, successors, parents
 * and subtasks and write the task's own date fields, so the order in which tasks are processed
 * decides which neighbour values are current. Durations and lags are held in tenths of a minute
 * and become TimeSpans by dividing by ten, and working-time arithmetic goes through the task
 * calendar and getDate. CalculateSummaryPDM recurses up the parent chain, and ComputeSlacks
 * re-derives the leveling-delayed start that SetEarlyDatesPDM leaves out of EarlyStart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    public partial class Task : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        #region Public methods

        /// <summary>
        /// Rolls progress, duration, assignments, work, cost and actual dates of a summary task up
        /// from its children, then optionally repeats the roll-up on each ancestor before
        /// recomputing this task's metrics. Non-summary tasks skip the roll-up block but still
        /// propagate to parents and call SetMetrics.
        /// </summary>
        public void CalculateSummaryPDM(bool RecalculateParents)
        {
            // If any child shares this task's outline level, the method returns at once, so no
            // roll-up, parent recursion or SetMetrics call happens for this call.
            if (m_children.Any(t => t.OutlineLevel == this.OutlineLevel))
            {
                return;
            }

            if (m_Summary.Bool == true)
            {
                // Manual summaries keep their own Duration; only actual and remaining duration are
                // derived from the rolled-up percent complete.
                if (IsManual)
                {
                    SetSummaryPercent();

                    if (PercentComplete != null)
                    {
                        // ActualDuration is Duration scaled by percent complete and truncated to
                        // int in the same units; e.g. MppValue 4800 at 25% gives 4800*25/100 =
                        // 1200, so RemainingDuration becomes 4800-1200 = 3600. SetSummaryPercent
                        // must run first so the percent is current.
                        ActualDuration = new MPPDuration(ParentFile, (int)Math.Round(Duration.MppValue * (double)PercentComplete.Percent / 100, 2), Duration.TypeAsInt);
                        RemainingDuration = Duration - ActualDuration;
                    }

                    SetAssignments();
                    SetWorkCost();
                }
                else
                {
                    // Estimated is true only if some automatically scheduled child is estimated;
                    // manual children never set it.
                    Estimated.Bool = ChildTasks.Any(task => !task.IsManual && task.Estimated.Bool);

                    // The order matters: percent, then duration, then assignments, then work and
                    // cost, so the work-complete ratio on the next step reads freshly summed work
                    // values.
                    SetSummaryPercent();
                    SetDuration();
                    SetAssignments();
                    SetWorkCost();

                    // Percent work complete is actual work over work times 100, and zero work
                    // gives 0 instead of dividing by zero; e.g. actual 30 of 120 gives 25.
                    m_PercentWorkComplete.Percent = m_Work.MppValue > 0 ? (decimal)(m_ActualWork.MppValue / m_Work.MppValue * 100) : 0;
                }

                // A remaining duration that differs from the duration means some progress exists.
                // In that case a missing actual start (MinValue or MaxValue) is filled from Start,
                // provided work is zero or some work is done.
                if ((RemainingDuration.Duration != Duration.Duration))
                {
                    if (((DateTime)ActualStart == DateTime.MinValue) || ((DateTime)ActualStart == DateTime.MaxValue))
                    {
                        if ((Work.Work == 0) || (RemainingWork.Work != Work.Work))
                        {
                            ActualStart.Date = (DateTime)Start;

                            // A completed summary with no prior actual start also takes Finish as
                            // its actual finish here.
                            if (PercentComplete.IsCompleted)
                                ActualFinish.Date = (DateTime)Finish;
                        }
                    }
                }
                else if ((RemainingDuration.Duration == Duration.Duration) && (RemainingWork.Work == Work.Work) && !IsManual)
                {
                    // With no duration or work progress on an automatic summary, the actual start
                    // comes from the earliest child actual start that is set, or is cleared to
                    // MinValue when no child has one.
                    IEnumerable<DateTime> childActualStarts = m_children.Where(task => (task.ActualStart != null && task.ActualStart.Date != DateTime.MinValue)).Select(t => t.ActualStart.Date);
                    if (childActualStarts.Count() > 0)
                    {
                        ActualStart.Date = (childActualStarts.OrderBy(date => date.Ticks)).First();
                    }
                    else
                    {
                        ActualStart.Date = DateTime.MinValue;
                    }
                }

                // For automatic summaries the actual finish follows completion: it is filled from
                // Finish when the task is complete and the date is unset, and it is cleared
                // whenever the task is not complete.
                if (!IsManual)
                {
                    if (PercentComplete.IsCompleted && (((DateTime)ActualFinish == DateTime.MinValue) || ((DateTime)ActualFinish == DateTime.MaxValue)))
                        ActualFinish.Date = (DateTime)Finish;

                    if (!PercentComplete.IsCompleted)
                        ActualFinish.Date = DateTime.MinValue;

                    // Any child with an actual start makes this summary's actual start equal
                    // Start, replacing the earliest-child value chosen above.
                    if (m_children.Any(t => t.ActualStart != null && t.ActualStart.Date != DateTime.MinValue))
                        ActualStart.Date = (DateTime)Start;
                }

                // Stop begins as the actual start. Only children whose actual start equals this
                // one and whose Stop is set can move it, and the earliest such Stop wins. Resume
                // is then set to the same date.
                DateTime stopDate = ActualStart.Date;
                IEnumerable<DateTime> childStops = m_children.Where(task => (task.Stop != null && task.Stop.Date != DateTime.MinValue) && (task.ActualStart.Date == ActualStart.Date)).Select(t => t.Stop.Date);
                if (childStops.Count() > 0)
                {
                    stopDate = childStops.Min();
                }

                m_Stop.Date = stopDate;
                m_Resume.Date = m_Stop.Date;
            }

            // The recursion climbs one ancestor per call, and the reference check stops a task
            // listed as its own parent from recursing forever. Each ancestor is recalculated
            // before this task's SetMetrics runs.
            if (m_parent != null && !Object.ReferenceEquals(m_parent, this) && RecalculateParents)
            {
                m_parent.CalculateSummaryPDM(RecalculateParents);
            }

            SetMetrics(false, true);

        }


        /// <summary>
        /// Derives start, finish, total and free slack from the early and late dates already stored
        /// on this task and its successors. Slack is measured as working time on the task calendar,
        /// and all four values end up in the task's duration units. Any exception inside is caught
        /// and discarded, which leaves whatever slack values were assigned before it.
        /// </summary>
        public void ComputeSlacks()
        {
            MPXCalendar calendar = GetCalendar();
            try
            {
                DateTime earlyStart = EarlyStart.Date;
                DateTime lateStart = LateStart.Date;
                DateTime earlyFinish = this.EarlyFinish.Date;
                DateTime lateFinish = this.LateFinish.Date;

                // EarlyStart is stored without leveling delay, so the delayed start is rebuilt
                // here by backing the duration off EarlyFinish before slack is measured.
                earlyStart = ComputeDelayedStartPDM(earlyStart, earlyFinish, calendar);

                StartSlack = new MPPDuration(ParentFile, calendar.getTimeSpan(earlyStart, lateStart, true));
                FinishSlack = new MPPDuration(ParentFile, calendar.getTimeSpan(earlyFinish, lateFinish, true));

                // Negative slack is kept only when hasSuccessorDeadline is set; otherwise both
                // start and finish slack are floored at zero.
                if (!hasSuccessorDeadline)
                {
                    if (StartSlack.Span() < TimeSpan.Zero)
                    {
                        StartSlack = new MPPDuration(ParentFile, TimeSpan.Zero);
                    }
                    if (FinishSlack.Span() < TimeSpan.Zero)
                    {
                        FinishSlack = new MPPDuration(ParentFile, TimeSpan.Zero);
                    }
                }

                // Start slack becomes total slack only when it is the smaller of the two and the
                // task has no progress; e.g. start slack 2h and finish slack 5h at 0% gives 2h,
                // while any progress uses finish slack.
                if (StartSlack.Span() < FinishSlack.Span() && PercentComplete.Percent == 0)
                {
                    TotalSlack = StartSlack;
                }
                else
                {
                    TotalSlack = FinishSlack;
                }

                if (this.Successors.Count() == 0)
                {
                    FreeSlack = TotalSlack;
                }
                else
                {
                    // Free slack is the smallest gap, over all successors, between this task's
                    // date shifted by the link lag and the successor's matching early date; the
                    // relation type picks which end of each task is compared. Successor gaps of
                    // 240 and 60 minutes give 60 minutes.
                    double? min = null;
                    foreach (MPPRelation rel in Successors)
                    {
                        double value = 0;
                        switch (rel.Type)
                        {
                            case RelationEnum.FINISH_FINISH:
                                value = calendar.getDurationInMinutes(getDate(calendar, EarlyFinish.Date, rel.Duration, 1), rel.RelTask.EarlyFinish.Date).Duration;
                                break;
                            case RelationEnum.FINISH_START:
                                value = calendar.getDurationInMinutes(getDate(calendar, EarlyFinish.Date, rel.Duration, 1), rel.RelTask.EarlyStart.Date).Duration;
                                break;
                            case RelationEnum.START_FINISH:
                                value = calendar.getDurationInMinutes(getDate(calendar, EarlyStart.Date, rel.Duration, 1), rel.RelTask.EarlyFinish.Date).Duration;
                                break;
                            case RelationEnum.START_START:
                                value = calendar.getDurationInMinutes(getDate(calendar, EarlyStart.Date, rel.Duration, 1), rel.RelTask.EarlyStart.Date).Duration;
                                break;
                        }

                        if ((min == null || (value < min.GetValueOrDefault())))
                        {
                            min = value;
                        }
                    }

                    if (min == null)
                    {
                        FreeSlack = TotalSlack;
                    }
                    else
                    {
                        FreeSlack = new MPPDuration(ParentFile, TimeSpan.FromMinutes(min.Value));
                    }
                }

                // A completed task has no free slack, whatever its successors.
                if (PercentComplete.IsCompleted)
                {
                    FreeSlack = new MPPDuration(ParentFile, TimeSpan.FromMinutes(0));
                }

                // Slack values are converted to the task's duration units last, after all
                // comparisons have been made on TimeSpans.
                StartSlack.ChangeUnits(Duration.Type);
                FinishSlack.ChangeUnits(Duration.Type);
                FreeSlack.ChangeUnits(Duration.Type);
                TotalSlack.ChangeUnits(Duration.Type);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs each task's own scheduled-date routine in enumeration order.
        /// </summary>
        public static void SetScheduledDatesPDM(MPPFile projectFile, IEnumerable<Task> tasks)
        {
            foreach (Task task in tasks)
            {
                task.SetScheduledDatesPDM();
            }
        }

        /// <summary>
        /// The sequence is enumerated twice, once to test for emptiness and once to process it.
        /// Each task reads early dates already stored on its predecessors, ancestors and subtasks,
        /// so the enumeration order decides whether those values have already been updated in this
        /// pass.
        /// </summary>
        public static void SetEarlyDatesPDM(MPPFile projectFile, IEnumerable<Task> tasks)
        {
            if (tasks.Count() == 0) return;
            foreach (Task task in tasks)
            {
                task.SetEarlyDatesPDM();
            }
        }

        /// <summary>
        /// Two passes are needed. The first marks every ALAP task with hasPredecessorALAP before
        /// any task is rescheduled, so the second pass sees those flags whatever the order. The
        /// second pass can also set the flag on tasks it pushes later, which then affects
        /// successors processed after them.
        /// </summary>
        public static void SetEarlyDatesPDM_ALAP(MPPFile projectFile, IEnumerable<Task> tasks)
        {
            if (tasks.Count() == 0) return;
            foreach (Task task in tasks)
            {
                task.hasPredecessorALAP = task.ConstraintType?.Type == ConstraintTypeEnum.AS_LATE_AS_POSSIBLE;
            }
            foreach (Task task in tasks)
            {
                task.SetEarlyDatesPDM_ALAP();
            }
        }

        /// <summary>
        /// Finds the latest start allowed by the predecessor links, together with its matching
        /// finish. The out dates start at MinValue, and shouldRespectConstraint stays true only
        /// when no predecessor is considered. Lags are MppValue in tenths of a minute, so 600 means
        /// 60 minutes.
        /// </summary>
        public void ComputeEarlyDatesPDM(out DateTime earlyStart, out DateTime earlyFinish, ref bool schedulingConflict, out bool shouldRespectConstraint, DateTime calculatedStart, DateTime calculatedFinish, bool getDateFromSummary = true)
        {


            earlyStart = DateTime.MinValue;
            earlyFinish = DateTime.MinValue;
            shouldRespectConstraint = true;

            MPXCalendar calendar = GetCalendar();
            // dur is this task's own duration in minutes, added on the calendar to link-driven
            // starts to get finishes.
            TimeSpan dur = TimeSpan.FromMinutes(Duration.MppValue / 10);

            foreach (MPPRelation predecessor in GetAllPredecessors2PDM())
            {
                // An inactive task considers all its predecessors; an active one considers only
                // active predecessors.
                if ((IsActive ? (predecessor.RelTask != null && predecessor.RelTask.IsActive) : true))
                {
                    shouldRespectConstraint = false;

                    DateTime early = DateTime.MinValue;
                    DateTime late = DateTime.MinValue;
                    DateTime predEarlyStart = (DateTime)predecessor.RelTask.EarlyStart;
                    DateTime predEarlyFinish = (DateTime)predecessor.RelTask.EarlyFinish;

                    // Once any predecessor has a positive working-time lag, the calendar from
                    // GetCalendar(false, true) is used for this and all later predecessors, and
                    // for the parent pull at the end.
                    if ((predecessor.Duration.MppValue > 0) && (!predecessor.Duration.IsElapsed()))
                    {
                        calendar = GetCalendar(false, true);
                    }

                    switch (predecessor.Type)
                    {
                        case RelationEnum.FINISH_START:
                            // An elapsed lag is added as plain clock time, ignoring the calendar;
                            // e.g. a finish of 10:00 with lag 600 gives 11:00 even outside working
                            // hours.
                            if (predecessor.Duration.IsElapsed())
                            {
                                early = predEarlyFinish + TimeSpan.FromMinutes(predecessor.Duration.MppValue / 10);
                            }
                            else
                            {
                                early = getDate(calendar, predEarlyFinish, TimeSpan.FromMinutes(predecessor.Duration.MppValue / 10), false);

                                // A task with a duration is moved to the next working start; a
                                // zero-duration task keeps the exact moment the lag ends.
                                if (Duration.MppValue != 0)
                                {
                                    early = calendar.getStart(early);
                                }
                            }

                            late = getDate(calendar, early, dur, false, true);
                            break;
                        case RelationEnum.START_START:
                            if (predecessor.Duration.IsElapsed())
                            {
                                early = predEarlyStart + TimeSpan.FromMinutes(predecessor.Duration.MppValue / 10);
                            }
                            else
                            {
                                early = getDate(calendar, predEarlyStart, TimeSpan.FromMinutes(predecessor.Duration.MppValue / 10), false, true);

                                if (Duration.Duration > 0)
                                {
                                    early = calendar.getStart(early);
                                }
                            }

                            late = getDate(calendar, early, dur, false, true);
                            break;
                        // Start-to-finish and finish-to-finish links fix the finish first and
                        // derive the start by subtracting the duration on the calendar.
                        case RelationEnum.START_FINISH:
                            if (predecessor.Duration.IsElapsed())
                            {
                                late = predEarlyStart + TimeSpan.FromMinutes(predecessor.Duration.MppValue / 10);
                            }
                            else
                            {
                                late = getDate(calendar, predEarlyStart, TimeSpan.FromMinutes(predecessor.Duration.MppValue / 10), false, true);
                            }

                            early = getDate(calendar, late, dur.Negate(), false, true);
                            break;
                        case RelationEnum.FINISH_FINISH:
                            if (predecessor.Duration.IsElapsed())
                            {
                                late = predEarlyFinish + TimeSpan.FromMinutes(predecessor.Duration.MppValue / 10);
                            }
                            else
                            {
                                late = getDate(calendar, predEarlyFinish, TimeSpan.FromMinutes(predecessor.Duration.MppValue / 10), false, true);
                            }
                            early = getDate(calendar, late, dur.Negate(), false, true);
                            // The finish is recomputed forward from the derived start so both
                            // dates agree with calendar rounding. If that finish falls before the
                            // caller's calculatedFinish, early is reset to MinValue so this link
                            // cannot win the comparison below.
                            late = getDate(calendar, early, dur, false, true);

                            if (late < calculatedFinish)
                            {
                                early = DateTime.MinValue;
                            }
                            break;
                    }

                    // The predecessor giving the latest start wins, together with its finish; ties
                    // keep the first one found.
                    if (earlyStart < early)
                    {
                        earlyStart = early;
                        earlyFinish = late;
                    }
                }
            }

            // When requested, a parent whose early start is later than the link result pushes this
            // task's start to that date, and the finish follows by the duration.
            if (getDateFromSummary && (ParentTask != null && ParentTask.EarlyStart.Date > earlyStart))
            {
                earlyStart = ParentTask.EarlyStart.Date;
                earlyFinish = getDate(calendar, earlyStart, dur, false, true);
            }
        }


        /// <summary>
        /// Applies the same finish-to-start rule as ComputeEarlyDatesPDM to one predecessor finish
        /// and lag; the ALAP pass uses it to evaluate each link separately.
        /// </summary>
        public DateTime CoumputeEarlyStartPDM_FS(MPXCalendar calendar, MPPDate predFinish, MPPDuration lag)
        {
            DateTime res;
            if (lag.IsElapsed())
            {
                res = predFinish.Date + TimeSpan.FromMinutes(lag.MppValue / 10);
            }
            else
            {
                res = getDate(calendar, (DateTime)predFinish, TimeSpan.FromMinutes(lag.MppValue / 10), false);

                if (Duration.MppValue != 0)
                {
                    res = calendar.getStart(res);
                }
            }
            return res;
        }

        /// <summary>
        /// Returns the start as moved by leveling delay. Must-start-on, must-finish-on and ALAP
        /// tasks, manual tasks and tasks without a delay get the start unchanged. Otherwise the
        /// start is found by subtracting the duration from finish on the calendar and snapping to a
        /// working start, so the given start is not used.
        /// </summary>
        private DateTime ComputeDelayedStartPDM(DateTime start, DateTime finish, MPXCalendar calendar = null)
        {
            if (
                (ConstraintType.Type == ConstraintTypeEnum.MUST_FINISH_ON) || 
                (ConstraintType.Type == ConstraintTypeEnum.MUST_START_ON) || 
                (ConstraintType.Type == ConstraintTypeEnum.AS_LATE_AS_POSSIBLE)
                )
            {
                return start;
            }

            if (hasLevelingDelay && !IsManual)
            {
                if (calendar == null)
                    calendar = GetCalendar();

                TimeSpan dur = TimeSpan.FromMinutes(m_Duration.MppValue / 10);
                    start = getDate(calendar, finish, dur.Negate(), false, true);
                start = calendar.getStart(start);
            }
            return start;
        }

        /// <summary>
        /// Applies the leveling delay to the finish. The delay span is added to the start as clock
        /// time, the duration is added on the calendar, and the result is snapped to a working
        /// finish. The shifted start stays local and only the finish is returned, capped by an
        /// earlier finish-no-later-than date.
        /// </summary>
        private DateTime ComputeDelayedEarlyFinishPDM(MPXCalendar calendar, DateTime start, DateTime finish)
        {
            if ((ConstraintType.Type == ConstraintTypeEnum.MUST_FINISH_ON) || (ConstraintType.Type == ConstraintTypeEnum.MUST_START_ON)   || (ConstraintType.Type == ConstraintTypeEnum.AS_LATE_AS_POSSIBLE))
            {
                return finish;
            }

            if (hasLevelingDelay && !IsManual)
            {
                TimeSpan dur = TimeSpan.FromMinutes(this.m_Duration.MppValue / 10);

                TimeSpan leveling = LevelingDelay.Span();
                start = start.Add(leveling);
                finish = getDate(calendar, start, dur, false, true);
                finish = calendar.getFinish(finish);

                if (this.ConstraintType.Type == ConstraintTypeEnum.FINISH_NO_LATER_THAN && this.ConstraintDate.Date < finish)
                {
                    finish = this.ConstraintDate.Date;
                }
            }
            return finish;
        }

        /// <summary>
        /// Computes EarlyStart and EarlyFinish in stages: a base window from the task kind, then
        /// link dates, constraint dates, actual dates, a finish rebuilt from the duration, and
        /// finally leveling delay. Later stages overwrite earlier ones, so their order decides
        /// which rule wins. Exceptions are caught and discarded, and the early dates stay as they
        /// were if one occurs before they are written.
        /// </summary>
        internal void SetEarlyDatesPDM()
        {
            try
            {
                // Null entries and subprojects keep their stored early dates.
                if (m_isnull || IsSubproject)
                {
                    return;
                }
                bool schedulingConflict = false;
                bool hasActualStart = false, hasActualFinish = false;
                MPXCalendar calendar = GetCalendar();
                DateTime minDate = EarlyStart.Date;
                DateTime maxDate = EarlyFinish.Date;
                // Every finish below is derived as a start plus dur on the calendar.
                TimeSpan dur = TimeSpan.FromMinutes(m_Duration.MppValue / 10);

                bool useLinkDates = false;
                bool useConstraintLogic = true;
                bool isManualTask = IsManual;

                // get start and end date of current   task
                if (Summary.Bool && isManualTask && HasPlaceholder)
                {   //if in placeholder then EarlyStart = projectstart and EarlyFinish = earyStart + duration
                    // Manual placeholder summaries start at the project start when the parent has
                    // ID 0, otherwise at the parent's early start, and finish one duration later.
                    if (ParentTask.ID == 0)
                    {
                        minDate = ParentFile.ProjectHeader.StartDate;
                    }
                    else
                    {
                        minDate = ParentTask.EarlyStart.Date;
                    }
                    maxDate = getDate(calendar, minDate, dur, false, true);
                }
                else if (isManualTask && !HasPlaceholder)
                {
                    // A manual task with real dates keeps its own Start and Finish as the base
                    // window.
                    minDate = this.Start.Date;
                    maxDate = this.Finish.Date;
                }
                else if (Summary.Bool)
                {
                    // Automatic summaries span their subtasks, from the earliest early start
                    // (shifted by each subtask's leveling delay) to the latest early finish.
                    // Placeholder ends and unset dates are excluded, and an active summary ignores
                    // inactive subtasks.
                    List<Task> AllSubtasks = GetAllSubtasksPDMTest();

                    // A summary without subtasks falls back to the project start, snapped to
                    // working time, plus its own duration.
                    if (AllSubtasks.Count == 0)
                    {
                        minDate = calendar.getStart(ParentFile.ProjectHeader.StartDate);
                        maxDate = getDate(calendar, minDate, dur, false, true);
                    }
                    else
                    {
                        IEnumerable<Task> firstTasks = AllSubtasks.Where(task =>
                                                                    (!task.PlaceholderStart) &&
                                                                    (task.IsActive || !IsActive) &&
                                                                    task.EarlyStart.Date != DateTime.MinValue);


                        if (firstTasks.Count() > 0)
                        {
                            minDate = firstTasks.Select(task =>
                                        {
                                            if (task.hasLevelingDelay) return task.EarlyStart.Date.Add(task.LevelingDelay.Span());
                                            return task.EarlyStart.Date;
                                        }
                                                    ).
                                                OrderBy(date => date).First();
                        }

                        IEnumerable<Task> lastTasks = AllSubtasks.Where(task =>
                                                                        (!task.PlaceholderFinish) &&
                                                                        (task.IsActive || !IsActive) &&
                                                                        task.EarlyFinish.Date != DateTime.MinValue);

                        if (lastTasks.Count() > 0)
                        {
                            maxDate = lastTasks.OrderByDescending(task => task.EarlyFinish.Date).First().EarlyFinish.Date;
                        }
                        // If the start or finish is still MinValue or MaxValue, the snapped
                        // project start is used, or a finish computed from the start and duration
                        // by GetDateStartingFrom.
                        if (minDate == DateTime.MinValue || minDate == DateTime.MaxValue)
                        {
                            minDate = calendar.getStart(ParentFile.ProjectHeader.StartDate);

                        }
                        if (maxDate == DateTime.MinValue || maxDate == DateTime.MaxValue)
                        {
                            maxDate = GetDateStartingFrom(minDate, dur);
                        }

                    }
                }
                else if (isManualTask && HasPlaceholder && !ParentTask.HasPlaceholder)
                {
                    if (ParentTask.ID == 0)
                    {
                        minDate = ParentFile.ProjectHeader.StartDate;
                    }
                    else
                    {
                        minDate = ParentTask.EarlyStart.Date;
                    }
                    maxDate = getDate(calendar, minDate, dur, false, true);
                }
                else
                {
                    // Walks up the ancestors to find the nearest one that drives this task: a
                    // manual ancestor with real dates, or an automatic one with a non-placeholder
                    // predecessor. Finding one turns off constraint-only scheduling. The base
                    // start is that ancestor's early start when it is set, otherwise the project
                    // start.
                    Task ancestor = ParentTask;
                    Task drivingAncestor = null;
                    while (ancestor != null)
                    {
                        if (ancestor.IsManual && !ancestor.HasPlaceholder)
                        {
                            drivingAncestor = ancestor;
                            useConstraintLogic = false;
                            break;
                        }
                        else
                            if (!ancestor.IsManual && ancestor.Predecessors.Count() > 0)
                        {
                            foreach (var pred in ancestor.Predecessors)
                            {
                                if (pred.RelTask.HasPlaceholder == false)
                                {
                                    useConstraintLogic = false;
                                    drivingAncestor = ancestor;
                                    break;
                                }
                            }
                            if (drivingAncestor != null) break;
                        }
                        ancestor = ancestor.ParentTask;
                    }
                    if ((drivingAncestor != null) && (drivingAncestor.EarlyStart.Date != DateTime.MinValue))
                    {
                        minDate = drivingAncestor.EarlyStart.Date;
                    }
                    else
                    {
                        minDate = ParentFile.ProjectHeader.StartDate;
                    }

                    maxDate = getDate(calendar, minDate, dur, false, true);
                }

                // This walks up from this task through its ancestors. It looks for an active
                // predecessor that is not a placeholder. Finding one on the walked task sets
                // useLinkDates, and ComputeEarlyDatesPDM then takes the dates from the links. If every
                // predecessor of a task is inactive, the walk jumps to that task's first
                // predecessor. There, an active non-placeholder predecessor's Finish becomes the
                // start. A manual task without predecessors ends the walk with useLinkDates false.
                Task walkTask = this;
                useLinkDates = false;
                bool followedPredecessor = false;
                // The loop also moves on to the parent when a task's active predecessors are all
                // placeholders, or after a followed predecessor has supplied dates, so a later
                // match higher up can still overwrite them. It stops at the top of the chain.
                while (walkTask != null)
                {
                    if (walkTask.Predecessors.Count() > 0)
                    {
                        bool hasActivePredecessor = false;
                        foreach (MPPRelation rel in walkTask.Predecessors)
                        {
                            if (rel.RelTask.IsActive)
                            {
                                hasActivePredecessor = true;
                                if (rel.RelTask.HasPlaceholder == false)
                                {
                                    if (followedPredecessor)
                                    {
                                        minDate = rel.RelTask.Finish.Date;
                                        maxDate = getDate(calendar, minDate, dur, false, true);
                                        useLinkDates = useConstraintLogic = false;
                                    }
                                    else
                                    {
                                        useLinkDates = true;
                                    }
                                    useConstraintLogic = false;
                                    break;
                                }
                            }
                        }
                        if (!hasActivePredecessor)
                        {
                            followedPredecessor = true;
                            walkTask = walkTask.Predecessors[0].RelTask;
                            continue;
                        }
                        else
                        {
                            if (useLinkDates)
                                break;
                        }
                    }
                    else
                    {
                        if (walkTask.IsManual)
                        {
                            useLinkDates = false;
                            break;
                        }
                    }
                    walkTask = walkTask.ParentTask;
                }
                // For automatic non-summary tasks the link result replaces the base window, but
                // the start is never earlier than a manual parent's early start.
                if (!isManualTask && !Summary.Bool)
                {
                    if (!isManualTask || HasPlaceholder)
                    {
                        if (useLinkDates)
                        {
                            // The out flag overwrites useConstraintLogic; it comes back true only
                            // when no predecessor link was considered.
                            ComputeEarlyDatesPDM(out minDate, out maxDate, ref schedulingConflict, out useConstraintLogic, minDate, maxDate, false);
                            Task manparent = GetManualParent();
                            if (manparent != null && minDate < manparent.EarlyStart.Date)
                            {
                                minDate = manparent.EarlyStart.Date;
                                maxDate = getDate(calendar, minDate, dur, false, true);
                            }
                        }
                        // With no usable start from links or the base window, the start is the
                        // manual parent's Start or else the project start, moved to the next
                        // working day, and constraints are allowed to drive the dates.
                        if (minDate == DateTime.MinValue)
                        {
                            Task manparent = GetManualParent();
                            minDate = ParentFile.ProjectHeader.StartDate;
                            if (manparent != null)
                                minDate = manparent.Start.Date;
                            minDate = calendar.getNextWorkingDay(minDate);
                            maxDate = getDate(calendar, minDate, dur, false, true);
                            useConstraintLogic = true;
                        }
                    }
                }
                // Constraint dates apply to automatic tasks only. Start constraints set or bound
                // the start and finish constraints set or bound the finish, and each recomputes
                // the other end by the duration on the calendar.
                if (!isManualTask)
                {
                    if (!hasActualStart && !hasActualFinish) // tasks not started
                    {
                        bool honorStartConstraint = true;
                        // start date constraints  
                        if ((m_ConstraintType.Type == ConstraintTypeEnum.MUST_START_ON))
                        {
                            // Must-start-on uses the constraint date exactly, so the working-time
                            // snap at the end of this block is skipped for it.
                            minDate = (DateTime)m_ConstraintDate;
                            maxDate = getDate(calendar, minDate, dur, false, true);
                            honorStartConstraint = false;
                        }

                        if (m_ConstraintType.Type == ConstraintTypeEnum.START_NO_EARLIER_THAN && !hasActualStart)
                        {
                            // Start-no-earlier-than moves the start when the start is earlier than
                            // the constraint, when the task sits under a manual parent with no
                            // predecessors, or when constraint logic is on. In the latter two
                            // cases it can also move a later start back to the constraint date.
                            if (minDate < (DateTime)m_ConstraintDate || (ParentTask != null && (ParentTask.IsManual && Predecessors.Count == 0)) || useConstraintLogic)
                            {
                                minDate = (DateTime)m_ConstraintDate;
                                maxDate = getDate(calendar, minDate, dur, false, true);
                            }
                        }

                        // A start after the start-no-later-than date is pulled back to that date.
                        if (m_ConstraintType.Type == ConstraintTypeEnum.START_NO_LATER_THAN && !hasActualStart && minDate > (DateTime)m_ConstraintDate)
                        {
                            minDate = (DateTime)m_ConstraintDate;
                            maxDate = getDate(calendar, minDate, dur, false, true);
                        }

                        // finish date constraints
                        if (m_ConstraintType.Type == ConstraintTypeEnum.MUST_FINISH_ON)
                        {
                            // Must-finish-on fixes the finish and backs the start off by the
                            // duration on the calendar.
                            maxDate = (DateTime)m_ConstraintDate;
                            minDate = getDate(calendar, maxDate, dur.Negate(), false, true);
                        }

                        if (m_ConstraintType.Type == ConstraintTypeEnum.FINISH_NO_EARLIER_THAN)
                        {
                            if (maxDate < (DateTime)m_ConstraintDate || (ParentTask != null && (ParentTask.IsManual && Predecessors.Count == 0)) || useConstraintLogic)
                            {
                                maxDate = (DateTime)m_ConstraintDate;
                                minDate = getDate(calendar, maxDate, dur.Negate(), false, true);
                            }
                        }

                        // Finish-no-later-than caps a later finish; with constraint logic on, it
                        // sets the finish to the date even when the finish is earlier.
                        if (m_ConstraintType.Type == ConstraintTypeEnum.FINISH_NO_LATER_THAN &&
                           (maxDate > (DateTime)m_ConstraintDate || useConstraintLogic))
                        {
                            maxDate = (DateTime)m_ConstraintDate;
                            minDate = getDate(calendar, maxDate, dur.Negate(), false, true);
                        }

                        // Tasks with a positive duration, other than summaries and milestones,
                        // have their start moved to a working start. This runs after the
                        // finish-based constraints, so the start may move while the finish stays.
                        if ((dur.Ticks > 0) && honorStartConstraint && !Summary.Bool && !Milestone.Bool)
                        {
                            minDate = calendar.getStart(minDate);
                        }
                    }
                }
                

                // Summaries keep the widest window: an actual start only moves the start earlier,
                // and an actual finish only moves the finish later.
                if (Summary.Bool)
                {
                    if ((ActualStart.Date != DateTime.MinValue) && (ActualStart.Date < minDate))
                    {
                        minDate = ActualStart.Date;
                        hasActualStart = true;
                    }

                    if ((ActualFinish.Date != DateTime.MinValue) && (ActualFinish.Date > maxDate))
                    {
                        maxDate = ActualFinish.Date;
                        hasActualFinish = true;
                    }
                }
                else
                {
                    // For ordinary tasks an actual start overrides the computed start, and actual
                    // dates turn off constraint logic. When the actual start is earlier than the
                    // computed one, the finish is cleared so it is rebuilt from the actual start
                    // below.
                    if (ActualStart.Date != DateTime.MinValue) // task in progress
                    {
                        if (ActualStart.Date < minDate)
                        {
                            maxDate = DateTime.MinValue;
                        }
                        useConstraintLogic = false;
                        minDate = ActualStart.Date;
                        hasActualStart = true;
                    }
                    if (ActualFinish.Date != DateTime.MinValue)
                    {
                        useConstraintLogic = false;
                        maxDate = ActualFinish.Date;
                        hasActualFinish = true;
                    }
                }

                // The finish is rebuilt from start plus duration when it is unknown or when the
                // task has started but not finished. For automatic tasks finish constraints are
                // applied again against that rebuilt finish; e.g. a rebuilt finish after a
                // finish-no-later-than date moves both ends back so the finish equals the
                // constraint date.
                if (maxDate == DateTime.MinValue || ((hasActualStart && (!hasActualFinish))))
                {
                    DateTime endDate = getDate(calendar, minDate, dur, false, true);
                    if (!isManualTask)
                    {
                        if (ConstraintType.Type == ConstraintTypeEnum.MUST_FINISH_ON)
                        {
                            // Must-finish-on re-anchors both ends here and replaces an actual
                            // start taken above.
                            maxDate = ConstraintDate.Date;
                            minDate = getDate(calendar, maxDate, dur.Negate(), false, true);
                            if ((dur.Ticks > 0) && !Summary.Bool && !Milestone.Bool)
                            {
                                minDate = calendar.getStart(minDate);
                            }
                        }
                        else
                            if (ConstraintType.Type == ConstraintTypeEnum.FINISH_NO_EARLIER_THAN)
                        {
                            if ((endDate < ConstraintDate.Date != false || useConstraintLogic == true))
                            {
                                maxDate = ConstraintDate.Date;
                                minDate = getDate(calendar, maxDate, dur.Negate(), false, true);
                                if ((dur.Ticks > 0) && !Summary.Bool && !Milestone.Bool)
                                {
                                    minDate = calendar.getStart(minDate);
                                }
                            }
                        }
                        else
                            if (ConstraintType.Type == ConstraintTypeEnum.FINISH_NO_LATER_THAN)
                        {
                            if ((endDate > ConstraintDate.Date != false || useConstraintLogic == true))
                            {
                                maxDate = ConstraintDate.Date;
                                minDate = getDate(calendar, maxDate, dur.Negate(), false, true);
                                if ((dur.Ticks > 0) && !Summary.Bool && !Milestone.Bool)
                                {
                                    minDate = calendar.getStart(minDate);
                                }
                            }
                        }
                        else
                            if (maxDate < endDate)
                            maxDate = endDate;

                        // Without constraint logic the finish is never left before start plus
                        // duration; with it, a finish set by a finish constraint may stay earlier.
                        if (!useConstraintLogic && (maxDate == DateTime.MinValue || ((maxDate < endDate))))
                            maxDate = endDate;
                    }
                    else
                    {
                        // Manual tasks only ever extend the finish to start plus duration.
                        if (maxDate < endDate)
                            maxDate = endDate;
                    }
                }

                // For manual tasks the computed window goes to the scheduled dates. The early
                // dates follow the entered Start and Finish unless manual start or finish text is
                // present, in which case they use the computed start and start plus duration.
                if (isManualTask)
                {
                    ScheduledStart.Date = minDate;
                    ScheduledFinish.Date = maxDate;

                    if (ManualStartText == null)
                    {
                        EarlyStart.Date = Start.Date;
                    }
                    else
                    {
                        EarlyStart.Date = minDate;
                    }
                    if (ManualFinishText == null)
                    {
                        EarlyFinish.Date = Finish.Date;
                    }
                    else
                    {
                        EarlyFinish.Date = getDate(calendar, EarlyStart.Date, dur, false, true);
                    }
                }
                else
                {
                    // The finish includes any leveling delay while EarlyStart stays undelayed;
                    // ComputeSlacks and the summary roll-up above add the delay back when they
                    // need the delayed start.
                    maxDate = ComputeDelayedEarlyFinishPDM(calendar, minDate, maxDate);

                    EarlyStart.Date = minDate;
                    EarlyFinish.Date = maxDate;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Pushes as-late-as-possible tasks later. Summaries take their window from their subtasks'
        /// late or early dates, and ordinary tasks start no earlier than the finish-to-start result
        /// of flagged predecessors. Manual, inactive, started and non-ALAP tasks are left alone, as
        /// are ordinary tasks whose parent has predecessors. Exceptions are caught and discarded.
        /// </summary>
        internal void SetEarlyDatesPDM_ALAP()
        {
            try
            {
                if (m_isnull) return;
                if (IsSubproject) return;
                if (IsManual) return;
                if (!IsActive) return;

                if (m_ConstraintType.Type != ConstraintTypeEnum.AS_LATE_AS_POSSIBLE) return;
                if (m_PercentComplete.Percent > 0) return;
                if (!IsSummary && m_parent?.Predecessors?.Count > 0) return;

                DateTime minDate = EarlyStart.Date;
                DateTime maxDate = EarlyFinish.Date;


                if (Summary.Bool)
                {
                    List<Task> AllSubtasks = GetAllSubtasksPDMTest();
                    // A summary is reshaped only when some automatic subtask is ALAP.
                    if (!AllSubtasks.Any(t => t.ConstraintType.Type == ConstraintTypeEnum.AS_LATE_AS_POSSIBLE && !t.IsManual)) return;


                    List<Task> activeSubtasks = AllSubtasks.Where(task => !task.PlaceholderStart && task.IsActive).ToList();

                    // ALAP subtasks contribute their late dates and other subtasks their early
                    // dates. The earliest start and the latest finish become both this summary's
                    // late window and its early window.
                    IEnumerable<DateTime> startDates = activeSubtasks.Select(task =>(task.ConstraintType.Type != ConstraintTypeEnum.AS_LATE_AS_POSSIBLE) ? task.EarlyStart.Date : task.LateStart.Date).Where(date => date != DateTime.MinValue);

                    if (startDates.Count() > 0)
                    {
                        minDate = startDates.Min();
                        m_LateStart.Date = minDate;
                    }

                    IEnumerable<DateTime> finishDates = activeSubtasks.Select(task => (task.ConstraintType.Type != ConstraintTypeEnum.AS_LATE_AS_POSSIBLE) ? task.EarlyFinish.Date : task.LateFinish.Date ).Where(date => date != DateTime.MinValue);
                    if (finishDates.Count() > 0)
                    {
                        maxDate = finishDates.Max();
                        m_LateFinish.Date = maxDate;
                    }
                }
                else
                {
                    MPXCalendar calendar = GetCalendar(false, false);

                    // Only active finish-to-start predecessors flagged hasPredecessorALAP count.
                    // An ALAP predecessor contributes its late finish and any other predecessor
                    // its early finish, each shifted by the link lag.
                    IEnumerable<DateTime> earlyStartDates = m_Predecessors.ToList().
                        Where(r => ((r.Type == RelationEnum.FINISH_START) && r.RelTask.IsActive && r.RelTask.hasPredecessorALAP)).
                        Select(r =>
                             CoumputeEarlyStartPDM_FS(calendar, (r.RelTask.ConstraintType.Type == ConstraintTypeEnum.AS_LATE_AS_POSSIBLE ? r.RelTask.LateFinish : r.RelTask.EarlyFinish), r.Duration));
                    // Without such links the task keeps its early dates.
                    if (earlyStartDates.Count() == 0) return;
                    DateTime latestLinkedStart = earlyStartDates.Max();

                    // The task only ever moves later: the latest linked start is used when it
                    // passes the current early start. The task is then flagged, so its own
                    // finish-to-start successors that are handled afterwards follow it.
                    if (latestLinkedStart > minDate)
                    {
                        TimeSpan dur = TimeSpan.FromMinutes(m_Duration.MppValue / 10);
                        minDate = latestLinkedStart;
                        maxDate = getDate(calendar, minDate, dur, false, true);
                        hasPredecessorALAP = true;
                    }
                }
                EarlyStart.Date = minDate;
                EarlyFinish.Date = maxDate;
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
