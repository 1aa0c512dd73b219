/*
 * Field setters for a scheduling task: each takes a parsed value or a string, checks it, writes
 * the stored fields and pushes the edit on to related fields, and returns true when the task must
 * be updated. Each string overload parses its input and hands a typed value to its twin, so every
 * rule lives in the typed overload. Progress edits (actual finish, actual work, remaining duration
 * and remaining work) all finish by calling SetFieldPercentComplete. Manual tasks keep unparsable
 * text in the m_Manual*Text fields and reset progress to zero; auto-scheduled tasks snap dates to
 * calendar working days and set constraints instead. Relation setters rebuild both sides of every
 * link, and the nested Split class holds split gaps as working-time offsets from the task start.
 */
namespace ValdeTra.Mpp
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ValdeTra.src.mpp;
    using ValdeTra.src.mpp.Agile;
    using ValdeTra.src.schedule.percentSummaryTask;
    using ValdeTra.Support;
    using ValdeTra.Support.Collections;

    public partial class Task : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        /// <summary>
        /// Sets the date the task was actually completed.
        /// </summary>
        /// <returns>Returns true if changes suffer, false otherwise.</returns>
        /// <exception cref="ArgumentNullException">If the paramer contains null value.</exception>
        private bool SetFieldActualFinish(MPPDate newActualFinish)
        {
            // An inactive task ignores the edit and reports no change. This check runs before the
            // null check, so a null value on an inactive task returns false instead of throwing.
            if (!IsActive)
            {
                return false;
            }
            if (newActualFinish == null)
            {
                throw new ArgumentNullException("newActualFinish");
            }
            bool mustUpdateTask = false;
            // The old actual start is read before progress is zeroed and written back afterwards,
            // so clearing the finish keeps the start that was recorded. The result of restoring
            // the start is not added to the return value.
            if (newActualFinish.Date == DateTime.MinValue) // reset actual finish
            {
                DateTime oldActualStart = ActualStart.Date;
                MPPPercent newPercentComplete = new MPPPercent(ParentFile, 0.0M);
                mustUpdateTask |= SetFieldPercentComplete(newPercentComplete);
                if (oldActualStart != DateTime.MinValue)
                {
                    SetFieldActualStart(new MPPDate(this.ParentFile, oldActualStart));
                }
                return mustUpdateTask;
            }

            if (ActualStart == null || ActualStart.Date == DateTime.MinValue) // task was not started
            {
                // The scheduled start is passed as text through the string overload, so it is
                // parsed back into a date before it becomes the actual start.
                mustUpdateTask |= SetFieldActualStart(ScheduledStart.ToString());
            }

            // A finish earlier than the actual start pulls the start back to it. For example,
            // actual start on the 10th and actual finish on the 8th gives an actual start of the
            // 8th, and the task takes no working time.
            if (newActualFinish.Date < ActualStart.Date)
            {
                mustUpdateTask |= SetFieldActualStart(newActualFinish.ToString());
            }

            // The actual finish is mirrored into Finish before SetDuration runs, so the recomputed
            // duration spans the actual start to the actual finish.
            m_ActualFinish = newActualFinish;
            m_Finish.Date = newActualFinish.Date;
            SetDuration();
            // A task finished on the day it started has zero duration and becomes a milestone. The
            // flag is only set here, never cleared.
            if (Duration.Duration == 0)
            {
                Milestone.Bool = true;
            }
            // Setting an actual finish always marks the task 100% complete, whatever progress it
            // had before.
            MPPPercent completePercent = new MPPPercent(ParentFile, 100);
            mustUpdateTask |= SetFieldPercentComplete(completePercent);
            return mustUpdateTask;
        }

        /// <summary>
        /// A date that represents the present task start
        /// </summary>
        /// <param name="newValue">string to convert to MPPDate</param>
        /// <returns>true if correct conversion, false otherwise</returns>
        private bool SetFieldActualStart(string newValue)
        {
            if (!IsActive)
            {
                return false;
            }
            DateTime newActualStart;
            // An empty string or "NA" in any letter case clears the actual start. Any other text
            // that ParseDate rejects leaves the task unchanged.
            if (newValue == string.Empty || newValue.ToUpperInvariant() == "NA")
            {
                newActualStart = DateTime.MinValue; // reset
            }
            else if (!ParseDate(newValue, out newActualStart, false))
            {
                return false; // avoid wrong date
            }

            MPPDate actualStartDate = new MPPDate(ParentFile, newActualStart);
            return SetFieldActualStart(actualStartDate);
        }

        private bool SetFieldActualStart(MPPDate newActualStart)
        {
            if (!IsActive)
            {
                return false;
            }
            if (newActualStart == null)
            {
                throw new ArgumentNullException("newActualStart");
            }
            // The actual start also becomes the task start. With a real date the method returns
            // true at once. With the cleared value DateTime.MinValue, progress is reset to 0% and
            // that result is returned, so a task without an actual start cannot keep partial
            // progress.
            ActualStart = newActualStart;
            m_Start.Date = newActualStart.Date;
            return (ActualStart.Date != DateTime.MinValue || SetFieldPercentComplete("0"));
        }

        /// <summary>
        /// Updates the task actual work value. At the same time, all the values of effort and cost
        /// for the task will be updated.
        /// </summary>
        /// <param name="newValue">A string value that represent a valid Work field value. For example '10 hours', '6 shifts', etc.</param>
        /// <returns>Returns true if changes suffer, false otherwise.</returns>
        private bool SetFieldActualWork(string newValue)
        {
            if (!IsActive)
            {
                return false;
            }
            // Null or empty text is not a clear request. It is ignored and reports no change.
            if (string.IsNullOrEmpty(newValue))
            {
                return false;
            }
            MPPWork newActualWork = new MPPWork(ParentFile, newValue);
            return SetFieldActualWork(newActualWork);
        }

        private bool SetFieldActualWork(MPPWork newActualWork)
        {
            if (!IsActive)
            {
                return false;
            }
            if (newActualWork == null)
            {
                throw new ArgumentNullException("newActualWork");
            }
            // Only a value that parsed correctly is checked for a negative amount. A negative one
            // throws FormatException with the localized duration error message.
            if (newActualWork.correct)
            {
                if (newActualWork.Work < 0)
                {
                    throw new FormatException(ParentFile.Lang.ValueForKey("kDuration_ErrorMessage"));
                }
            }
            MPPWork actualWork = ActualWork;
            // Setting the same actual work again reports no change and skips every recalculation
            // below.
            if (actualWork != null && actualWork.MppValue == newActualWork.MppValue)
            {
                return false;
            }

            bool mustUpdateTask = false;
            bool workChanged = false;
            // An unassigned task with no work gets a starting work value equal to the calendar
            // working time between Start and Finish, with m_splits passed in. For example, three
            // 8-hour working days give 24h of work.
            if (Work.MppValue == 0 && Unassigned)
            {
                TimeSpan duration = GetCalendar(false, false).getDuration(Start, Finish, m_splits);
                if (duration.Ticks > 0)
                {
                    MPPWork newWork = new MPPWork(ParentFile, duration);
                    mustUpdateTask |= SetFieldWork(newWork);
                    workChanged = true;
                }
            }

            // Actual work above the total work raises the total to the actual amount, so the
            // percent computed below reaches 100 rather than going past it.
            if (newActualWork.MppValue > Work.MppValue)
            {
                mustUpdateTask |= SetFieldWork(newActualWork.ToString());
                workChanged = true;
            }

            // When work changed on an unassigned task that is not fixed-duration, splits are
            // dropped and Finish is recomputed from Start plus the new work, and the duration then
            // follows the new finish.
            if (workChanged && Unassigned && Type.TaskType != MPPTaskTypeEnum.FIXED_DURATION)
            {
                m_splits.Clear();
                Finish.Date = getFinishWorkUnassigned(Start, Work.Span());
                SetDuration();
            }
            // Percent complete is actual work divided by total work, capped at 100. For example,
            // 6h of actual work against 24h of work gives 25%.
            decimal percent = Math.Min(100, newActualWork.Work / Work.Work * 100);
            MPPPercent newPercentComplete = new MPPPercent(ParentFile, percent);
            mustUpdateTask |= SetFieldPercentComplete(newPercentComplete);
            return mustUpdateTask;
        }

        /// <summary>
        /// Sets the duration task field.
        /// </summary>
        /// <param name="newValue">Field string value as "dur/unit symbol" where dur is task duration and
        /// unit symbol is the corresponding symbol port for the time unit (See <see cref="WorkTimeUnits"/>).</param>
        /// <returns>Returns true if changes suffer, false otherwise.</returns>
        private bool SetFieldDuration(string newValue)
        {
            MPPDuration newDuration = new MPPDuration(ParentFile, newValue, null);
            return SetFieldDuration(newDuration, newValue);
        }

        /// <summary>
        /// Sets the duration task field.
        /// </summary>
        /// <param name="newDuration">The new field value.</param>
        /// <returns>Returns true if changes suffer, false otherwise.</returns>
        private bool SetFieldDuration(MPPDuration newDuration, string textValue)
        {
            // A value that parsed to a duration follows the typed branch. Text that did not parse,
            // such as free text on a manual task, goes to the else branch.
            if (newDuration.correct)
            {
                if (newDuration.Duration < 0)
                {
                    throw new FormatException(ParentFile.Lang.ValueForKey("kDuration_ErrorMessage"));
                }
                MPPDuration oldDuration = m_Duration;
                if (IsManual)
                {
                    // A manual task counts as unchanged only when the value, the unit and the
                    // absence of pending manual text all match. Otherwise any stored manual text
                    // is discarded in favour of the typed duration.
                    if (oldDuration.Duration == newDuration.Duration && oldDuration.Type == newDuration.Type && m_ManualDurationText == null)
                    {
                        return false;
                    }
                    m_ManualDurationText = null;
                    m_Duration = newDuration;
                    UpdateSplits();
                    // The order matters: splits and flags follow the new duration, then the finish
                    // is recomputed and EarlyFinish is copied from it. Assignments, work cost and
                    // metrics come last, after the dates they depend on.
                    m_Milestone.Bool = m_Duration.Duration == 0;
                    m_Estimated.Bool = false;
                    SetActualAndRemainingDuration();
                    SetScheduled();
                    SetFinish(false);
                    m_EarlyFinish.Date = m_Finish.Date;
                    SetAssignments();
                    SetWorkCost();
                    SetMetrics(false, true);
                    return true;
                }
                else
                {
                    // An auto-scheduled summary task ignores duration edits and reports no change.
                    if (Summary.Bool)
                    {
                        return false;
                    }
                    m_Duration = newDuration;
                    UpdateSplits();
                    m_Milestone.Bool = m_Duration.Duration == 0;
                    // Unlike the manual branch, which always clears Estimated, the estimated flag
                    // here is taken from the new duration value.
                    m_Estimated.Bool = m_Duration.Estimated;
                    // Progress is rescaled so the completed amount stays the same: new % = old % ×
                    // old / new. 50% of 10d becomes 25% of 20d. 50% of 10d cut to 4d gives 125%,
                    // capped to 100 with the actual finish set to the new finish, as is a new
                    // duration of zero. An old duration of zero resets progress to zero.
                    if (m_PercentComplete.Percent > 0)
                    {
                        m_PercentComplete.Percent = newDuration.MppValue == 0 ? 100 : m_PercentComplete.Percent * (decimal)(oldDuration.MppValue > 0 ? oldDuration.MppValue / newDuration.MppValue : 0);
                        if (m_PercentComplete.Percent >= 100)
                        {
                            m_PercentComplete.Percent = 100;
                            SetFinish(false);
                            m_ActualFinish.Date = m_Finish;
                        }
                        else
                        {
                            SetFinish(false);
                            m_ActualFinish.Date = DateTime.MinValue;
                        }
                        // Percent work complete is forced to the rescaled percent complete, so the
                        // two stay equal after a duration edit on a started task.
                        m_PercentWorkComplete.Percent = m_PercentComplete.Percent;
                    }
                    // Actual and remaining duration and the peak are recomputed on every change in
                    // this branch, including when progress was zero.
                    SetActualAndRemainingDuration();
                    SetPeak();
                    return true;
                }
            }
            else
            {
                // Unparsable text on a manual task is kept as its displayed duration and any
                // progress drops to 0%. The return value is true only if that reset happened. An
                // auto-scheduled task drops the text and reports no change.
                if (IsManual)
                {
                    bool mustUpdateTask = false;
                    if (PercentComplete != 0)
                    {
                        mustUpdateTask = SetFieldPercentComplete("0%");
                    }
                    m_ManualDurationText = textValue;
                    return mustUpdateTask;
                }
                else
                {
                    //Ignoring calendarized value...
                    return false;
                }
            }
        }

        /// <summary>
        /// Sets the finish date.
        /// </summary>
        internal bool SetFieldFinish(string newValue)
        {
            bool mustUpdateTask = false;
            DateTime oldFinish = m_Finish.Date;
            DateTime newFinish;
            // The duration before the edit is captured first, because
            // UpdatePercentCompleteAfterEditingFinishDate needs it after Finish has moved.
            MPPDuration oldDuration = GetDuration();
            if (!ParseDate(newValue, out newFinish, true))
            {
                // An unparsable finish on a manual task is kept as text and resets progress to 0%.
                // An auto-scheduled task returns false without changes.
                if (IsManual)
                {
                    if (PercentComplete != 0)
                    {
                        mustUpdateTask = SetFieldPercentComplete("0%");
                    }
                    m_ManualFinishText = newValue;
                }
                return mustUpdateTask;
            }
            if (IsManual)
            {
                if (newFinish == oldFinish && m_ManualFinishText == null)
                {
                    return false;
                }
                // Blankness is checked before any field is written, so SetBlankGroup at the end
                // runs only for a task that was blank before this edit.
                bool isEmptyTask = AllBlank();
                m_ManualFinishText = null;
                m_Finish.Date = newFinish;
                m_EarlyFinish.Date = m_Finish.Date;
                GetCalendar(false, false);
                SetScheduled();
                // For a scheduled manual task, a finish before the start pulls the start back to
                // the finish and marks a milestone. An unscheduled task instead derives its start
                // from the new finish through SetStart.
                if (!IsUnscheduled)
                {
                    if (m_Finish.Date < m_Start.Date)
                    {
                        m_Start.Date = m_Finish.Date;
                        m_EarlyStart.Date = m_EarlyFinish.Date;
                        m_Milestone.Bool = true;
                    }
                    SetDuration();
                    UpdatePercentCompleteAfterEditingFinishDate(oldDuration, false);
                }
                else
                {
                    SetStart();
                    m_EarlyStart.Date = m_Start.Date;
                }

                SetAssignments();
                SetWorkCost();
                SetMetrics(false, true);
                if (isEmptyTask)
                {
                    SetBlankGroup();
                }
                // The milestone flag is set from the duration left after all the steps above, so
                // it can be turned on or off here.
                Milestone.Bool = Duration.Duration == 0;
                return true;
            }
            else
            {
                // An auto-scheduled summary task ignores finish edits, and CheckDate rejects dates
                // it does not accept, both without changes.
                if (Summary.Bool)
                {
                    return false;
                }
                
                if(! CheckDate(newFinish, false))
                    return false; // avoid wrong date

                //Ignoring calendarized value... 
                newFinish = GetCalendar(false, false).getPreviousWorkingDay(newFinish);
                // The comparison uses the date after it was snapped back to a working day. A date
                // typed on a non-working day that snaps back to the current finish therefore
                // changes nothing but the actual-finish step below.
                if (newFinish != oldFinish)
                {
                    // A finish on or before the start of a task that has progress collapses the
                    // task onto its start and completes it. For example, start on the 5th at 30%
                    // with a finish typed as the 3rd gives finish on the 5th and 100%.
                    if (newFinish.Date <= m_Start.Date && m_PercentComplete.Percent > 0)
                    {
                        m_Finish.Date = m_Start.Date;
                        newFinish = m_Start.Date;
                        SetDuration();
                        m_PercentComplete.Percent = 100;
                        SetPercent(m_PercentComplete);
                    }
                    else
                    {
                        m_Finish.Date = newFinish;
                        UpdatePercentCompleteAfterEditingFinishDate(oldDuration, true);
                    }
                    // Any constraint other than Start No Earlier Than is replaced by Finish No
                    // Earlier Than at the new finish. A Start No Earlier Than constraint is kept
                    // while the finish is not before the start. Otherwise it too is replaced.
                    if (m_ConstraintType.Type != ConstraintTypeEnum.START_NO_EARLIER_THAN)
                    {
                        m_ConstraintType.Type = ConstraintTypeEnum.FINISH_NO_EARLIER_THAN;
                        m_ConstraintDate.Date = newFinish;
                    }
                    else
                    {
                        if (m_Finish.Date >= m_Start.Date)
                        {
                            m_Finish.Date = newFinish;
                            SetDuration();
                        }
                        else
                        {
                            m_ConstraintType.Type = ConstraintTypeEnum.FINISH_NO_EARLIER_THAN;
                            m_ConstraintDate.Date = newFinish;
                        }
                    }
                    // Only fixed-work tasks recompute their peak after a finish edit here.
                    if (IsFixedWork)
                    {
                        SetPeak();
                    }
                    mustUpdateTask = true;
                }
                // At 100% the actual finish follows the new finish, even when the finish itself
                // did not move.
                if (m_PercentComplete.Percent == 100)
                {
                    m_ActualFinish.Date = newFinish;
                }
            }
            return mustUpdateTask;
        }

        /// <summary>
        /// Sets the task percent complete
        /// </summary>
        /// <returns>Returns true if changes suffer, false otherwise.</returns>
        internal bool SetFieldPercentComplete(string newValue)
        {
            MPPPercent newPercent = new MPPPercent(ParentFile, newValue);
            return SetFieldPercentComplete(newPercent);
        }

        /// <summary>
        /// Sets the task percent complete
        /// </summary>
        /// <returns>Returns true if changes suffer, false otherwise.</returns>
        internal bool SetFieldPercentComplete(MPPPercent newPercentComplete)
        {
            if (newPercentComplete == null)
            {
                throw new ArgumentNullException("newPercentComplete");
            }
            // Text that did not parse, or a value outside the accepted range, is ignored and
            // reports false.
            if (!newPercentComplete.correct || !newPercentComplete.inrange)
            {
                return false;
            }
            if (Summary.Bool)
            {
                // A summary task does not store the percent itself. It is spread over all its
                // descendants except subproject tasks and subprojects by
                // PercentCalculatorForSummaryTasks.
                List<Task> allChildren = GetAllChildren().Where(t => !t.IsSubprojectTask && !t.IsSubproject).ToList();
                PercentCalculatorForSummaryTasks
                    .SetPercent(ParentFile, newPercentComplete, allChildren);
            }
            else
            {
                if(IsManual) {
                    // A manual task with a placeholder start takes its early start as a real start
                    // before progress is set. A placeholder finish is replaced from the early
                    // finish only when the task is being completed.
                    if(PlaceholderStart) {
                        SetFieldStart(EarlyStart.ToString());
                    }
                    if (PlaceholderFinish 
                        && newPercentComplete == 100) {
                        SetFieldFinish(EarlyFinish.ToString());
                    }
                }
                SetPercent(newPercentComplete);
                // Completing a task moves it to the first board column, in BoardColumns order,
                // whose percent complete is exactly 100. If no column matches, BoardStatus stays
                // as it was.
                if(newPercentComplete == 100) {
                    for(int idx = 0; idx < ParentFile.BoardColumns.Count; idx++) {
                        var column = ParentFile.BoardColumns[idx];
                        if(column.HasPercentComplete) {
                            if(column.PercentComplete.HasValue) {
                                if(column.PercentComplete == 100) {
                                    BoardStatus = column;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // Any valid value reports a change, even one equal to the current percent.
            return true;
        }

        /// <summary>
        /// Sets the task predecessors.
        /// </summary>
        /// <param name="newValue">MPPRelationList.</param>
        /// <returns>Returns true if changes suffer, false otherwise.</returns>
        internal bool SetFieldTaskPredecessors(string newValue)
        {
            MPPRelationList oldPredecessors = m_Predecessors;
            MPPRelationList newPredecessors = new MPPRelationList(m_parentfile, newValue, null);
            // Both checks run before any link is touched: duplicate links throw, and a summary
            // task accepts only finish-to-start and start-to-start predecessors.
            if (m_parentfile.CheckForDuplicatePredecessors(oldPredecessors, newPredecessors, newValue)) {
                throw new MPPPredecessorsException(MPPPredecessorExceptionType.DUPLICATE_DEPENDENCY);
            }
            if (this.Summary.Bool)
            {
                if (newPredecessors.Any(rel =>
                {
                    return rel.Type != RelationEnum.FINISH_START && rel.Type != RelationEnum.START_START;
                }))
                {
                    throw new MPPPredecessorsException(MPPPredecessorExceptionType.SUMMARY_SF_FS_DEPENDENCY);
                }
            }
            List<Task> previouslyLinkedTasks = new List<Task>();
            // Every existing link is removed on both sides: first the mirrored successor entry on
            // the other task, then the local list. The tasks are remembered so that links re-added
            // to them do not count as new.
            foreach (MPPRelation rel in m_Predecessors)
            {
                MPPRelation reverseRel = rel.RelTask.Successors.RelationForTask(this);
                rel.RelTask.Successors.remove(reverseRel);
                previouslyLinkedTasks.Add(rel.RelTask);
            }
            m_Predecessors.removeAll();

            bool manualToEarlyDates = false;
            foreach (MPPRelation rel in newPredecessors)
            {
                MPPRelation reverseRel;
                // Each new link is rejected with a specific exception when it points at this task
                // itself, joins a parent and its child, or forms a cycle. A cycle whose linking
                // type comes back as NONE_ERROR is allowed.
                if (m_UniqueID == rel.RelTask.UniqueID) {
                    throw new MPPPredecessorsException(MPPPredecessorExceptionType.ITSELF_DEPENDENCY);
                }
                if (rel.RelTask.ParentTask == this || ParentTask == rel.RelTask) { //parent task
                    throw new MPPPredecessorsException(MPPPredecessorExceptionType.SUMMARY_TO_SUBTASK_DEPENDENCY);
                }
                if (m_parentfile.CheckForCicles(this, rel.RelTask))
                {
                    MPPPredecessorExceptionType circularType = m_parentfile.GetTaskCircularLinkingType(this, rel.RelTask);
                    if (circularType != MPPPredecessorExceptionType.NONE_ERROR)
                    {
                        throw new MPPPredecessorsException(circularType);
                    }
                }
                // Each link is stored twice: here as a predecessor owned by this task, and on the
                // other task as a successor pointing back. The copy has the same type and lag.
                rel.ParentTask = this;
                m_Predecessors.add(rel);
                reverseRel = new MPPRelation(m_parentfile);
                reverseRel.Duration = rel.Duration;
                reverseRel.RelTask = this;
                reverseRel.Type = rel.Type;
                reverseRel.ParentTask = rel.RelTask;
                rel.RelTask.Successors.add(reverseRel);
                // Only a link to a task that was not linked before resets the relation mode on
                // both tasks. For a manual non-summary task it also triggers one early-date shift
                // after the loop.
                if (!previouslyLinkedTasks.Contains(rel.RelTask))
                {
                    SetRelMode();
                    rel.RelTask.SetRelMode();
                    if (IsManual  && !Summary.Bool)
                    {
                        manualToEarlyDates = true;
                    }
                }
            }

            if (manualToEarlyDates)
            {
                ChangeEarlyDatesForManual();
            }
            return true;
        }

        /// <summary>
        /// Sets the remaining duration .
        /// </summary>
        /// <param name="newValue">0 is 0 days.</param>
        /// <returns>Returns true if changes suffer, false otherwise.</returns>
        private bool SetFieldRemainingDuration(string newValue)
        {
            if (!IsActive)
            {
                return false;
            }
            MPPDuration newRemainingDuration = new MPPDuration(ParentFile, newValue, null);
            return SetFieldRemainingDuration(newRemainingDuration);
        }

        /// <summary>
        /// Sets the remaining duration .
        /// </summary>
        /// <param name="newRemainingDuration">New RemainingDuration assigned for the task.</param>
        /// <returns>Returns true if changes suffer, false otherwise.</returns>
        private bool SetFieldRemainingDuration(MPPDuration newRemainingDuration)
        {
            if (!IsActive)
            {
                return false;
            }
            if (newRemainingDuration == null)
            {
                throw new ArgumentNullException("newRemainingDuration");
            }
            // A negative duration that parsed throws, text that did not parse returns false, and a
            // remaining duration equal to the current one reports no change.
            if (newRemainingDuration.correct)
            {
                if (newRemainingDuration.Duration < 0)
                {
                    throw new FormatException(ParentFile.Lang.ValueForKey("kDuration_ErrorMessage"));
                }
            }
            if (!newRemainingDuration.correct)
            {
                return false;
            }

            MPPDuration remainingDuration = RemainingDuration;
            if (remainingDuration != null && remainingDuration.MppValue == newRemainingDuration.MppValue)
            {
                return false;
            }

            MPPDuration actual;
            // A missing actual duration counts as zero, so the whole new duration is remaining and
            // progress becomes 0%.
            if (ActualDuration == null)
            {
                actual = new MPPDuration(ParentFile, TimeSpan.Zero);
            }
            else
            {
                actual = ActualDuration;
            }

            bool mustUpdateTask = false;
            // Total duration is the remaining duration plus the actual duration, and percent
            // complete is actual divided by total. For example, 2d actual and 6d remaining give a
            // duration of 8d and 25%. A total of zero gives 0%.
            MPPDuration newDuration = newRemainingDuration + actual;
            if (newDuration.MppValue != Duration.MppValue)
            {
                // The new total is passed as text through the string duration setter, so it goes
                // through the same parse and manual or auto rules as a typed entry.
                mustUpdateTask |= SetFieldDuration(newDuration.ToString());
            }
            decimal percentComplete = (decimal)(newDuration.MppValue > 0 ? actual.MppValue / newDuration.MppValue : 0) * 100;
            MPPPercent newPercentComplete = new MPPPercent(ParentFile, percentComplete);
            mustUpdateTask |= SetFieldPercentComplete(newPercentComplete);
            return mustUpdateTask;
        }

        /// <summary>
        /// Sets the remaining work assigned to the task.
        /// </summary>
        /// <returns>Returns true if changes suffer, false otherwise.</returns>
        private bool SetFieldRemainingWork(string newValue)
        {
            if (!IsActive)
            {
                return false;
            }
            MPPWork newRemainingWork = new MPPWork(ParentFile, newValue);
            return SetFieldRemainingWork(newRemainingWork);
        }

        /// <summary>
        /// Sets the remaining work assigned to the task.
        /// </summary>
        /// <returns>Returns true if changes suffer, false otherwise.</returns>
        /// <exception cref="ArgumentNullException">If the paramer contains null value.</exception>
        /// <exception cref="FormatException">If the string does not contains a valid representation of a number.</exception>
        private bool SetFieldRemainingWork(MPPWork newRemainingWork)
        {
            if (!IsActive)
            {
                return false;
            }
            if (newRemainingWork == null)
            {
                throw new ArgumentNullException("newRemainingWork");
            }
            // The same guards as remaining duration apply: a negative parsed value throws, an
            // unparsed one returns false, and an equal value reports no change.
            if (newRemainingWork.correct)
            {
                if (newRemainingWork.Work < 0)
                {
                    throw new FormatException(ParentFile.Lang.ValueForKey("kDuration_ErrorMessage"));
                }
            }
            if (!newRemainingWork.correct)
            {
                return false;
            }
            MPPWork remainingWork = RemainingWork;
            if (remainingWork != null && remainingWork.MppValue == newRemainingWork.MppValue)
            {
                return false;
            }

            MPPWork actual;
            if (ActualWork == null)
            {
                actual = new MPPWork(ParentFile, TimeSpan.Zero);
            }
            else
            {
                actual = ActualWork;
            }

            bool mustUpdateTask = false;
            // Total work is the remaining work plus the actual work, and percent work complete is
            // actual divided by total. For example, 10h actual and 30h remaining give 40h of work
            // and 25%. A total of zero gives 0%.
            MPPWork newWork = newRemainingWork + actual;
            if (newWork.MppValue != Work.MppValue)
            {
                mustUpdateTask |= SetFieldWork(newWork);
            }
            decimal percentWorkComplete = (decimal)(newWork.MppValue > 0 ? actual.MppValue / newWork.MppValue : 0) * 100;
            if (percentWorkComplete != m_PercentWorkComplete.Percent)
            {
                m_PercentWorkComplete.Percent = percentWorkComplete;
                mustUpdateTask = true;
            }
            // An unassigned fixed-units task moves its finish to Start plus the new total work,
            // then recomputes its duration.
            if (IsUnassigned && IsFixedUnits)
            {
                Finish.Date = getFinishWorkUnassigned(Start, newWork.Span());
                SetDuration();
            }
            // Percent complete follows the work percent, except for fixed-duration tasks, which
            // keep their percent complete.
            if (Type.TaskType != MPPTaskTypeEnum.FIXED_DURATION)
            {
                MPPPercent newPercentComplete = new MPPPercent(ParentFile, percentWorkComplete);
                mustUpdateTask |= SetFieldPercentComplete(newPercentComplete);
            }

            return mustUpdateTask;
        }

        public bool SetFieldScheduledFinish(string newValue, bool forceDate = false)
        {
            var oldScheduledFinish = m_Finish.Date;
            // Unlike SetFieldStart and SetFieldFinish, the text is read with DateTime.TryParse
            // under the current culture, not ParseDate.
            if (!DateTime
                       .TryParse(newValue, out var newScheduledFinish))
            {
                return false;
            }

            // Unless forceDate is set, only the day of the input is used and the time of day of
            // the old finish is kept. For example, an old finish at 17:00 on the 3rd and the input
            // "the 10th, 09:00" give 17:00 on the 10th.
            if (!forceDate)
            {
                newScheduledFinish = newScheduledFinish.Date.Add(oldScheduledFinish.TimeOfDay);
            }
            return SetFieldScheduledFinish(newScheduledFinish);
        }

        private bool SetFieldScheduledFinish(DateTime newScheduledFinish)
        {

            var oldScheduledFinish = m_Finish.Date;
            MPPDuration oldDuration = GetDuration();
            // A manual task takes the new finish as typed, with no calendar check or snapping, and
            // sets the early finish to the same value.
            if (IsManual)
            {
                if (newScheduledFinish != oldScheduledFinish)
                {
                    m_Finish.Date = m_EarlyFinish.Date = newScheduledFinish;
                    SetDuration();
                    UpdatePercentCompleteAfterEditingFinishDate(oldDuration, false);
                    return true;
                }
                return false;
            }
            
            // The auto-scheduled path checks the date, snaps it back to a working day and compares
            // the snapped value. Unlike SetFieldFinish it sets no constraint and does not block
            // summary tasks.
            if(! CheckDate(newScheduledFinish, false))
                return false; // avoid wrong date

            newScheduledFinish = GetCalendar(false, false).getPreviousWorkingDay(newScheduledFinish);
            if (newScheduledFinish != oldScheduledFinish)
            {
                m_Finish.Date = newScheduledFinish;
                SetDuration();
                UpdatePercentCompleteAfterEditingFinishDate(oldDuration, false);
                SetPeak();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the start date.
        /// </summary>
        /// <param name="newValue">A new start date. This parameter is a string value representing a valid MPP date.</param>
        /// <returns>Returns true if changes suffer, false otherwise.</returns>
        internal bool SetFieldStart(string newValue)
        {
            DateTime oldStart = m_Start.Date;
            DateTime newStart;
            // An unparsable start on a manual task is kept as text and resets progress to 0%. An
            // auto-scheduled task returns false without changes.
            if (!ParseDate(newValue, out newStart, false))
            {
                if (IsManual)
                {
                    bool mustUpdateTask = false;
                    if (PercentComplete != 0)
                    {
                        mustUpdateTask = SetFieldPercentComplete("0%");
                    }
                    m_ManualStartText = newValue;
                    return mustUpdateTask;
                }
                return false;
            }
            if (IsManual)
            {
                if (newStart == oldStart && m_ManualStartText == null)
                {
                    return false;
                }
                // Blankness is checked before the start is written, so SetBlankGroup runs only for
                // a task that was blank before this edit.
                bool isEmptyTask = AllBlank();
                m_ManualStartText = null;
                m_Start.Date = newStart;
                // On a manual non-summary task with progress and a recorded actual start, the
                // actual start moves with the new start and metrics are refreshed.
                if (IsManual && !IsSummary && PercentComplete != null
                    && PercentComplete.Percent != 0 && ActualStart != null && ActualStart.Date != DateTime.MinValue)
                {
                    ActualStart.Date = Start.Date;
                    SetMetrics(false, true);
                }
                // Early start, scheduled dates, finish and early finish are derived in this order
                // from the new start, then assignments, cost and metrics follow.
                m_EarlyStart.Date = m_Start.Date;
                SetScheduled();
                SetFinish(false);
                m_EarlyFinish.Date = m_Finish.Date;
                SetAssignments();
                SetWorkCost();
                SetMetrics(false, true);
                if (isEmptyTask)
                {
                    SetBlankGroup();
                }
                Milestone.Bool = Duration.Duration == 0;
                return true;
            }
            else
            {
                // An auto-scheduled summary task ignores start edits. CheckDate rejects dates it
                // does not accept, and the rest are snapped forward to the next working day.
                if (Summary.Bool)
                {
                    return false;
                }
                
                if (!CheckDate(newStart, true))
                    return false; // avoid wrong date

                //Ignoring calendarized value...
                newStart = GetCalendar(false, false).getNextWorkingDay(newStart);
                // The auto-scheduled path writes only a Start No Earlier Than constraint at the
                // new start. m_Start itself is not assigned here.
                if (newStart != oldStart)
                {
                    m_ConstraintType.Type = ConstraintTypeEnum.START_NO_EARLIER_THAN;
                    m_ConstraintDate.Date = newStart;
                    // When the only predecessor is a finish-to-start link with no lag and its
                    // early finish falls on a later day than the new start, that link is removed.
                    // Only the day parts are compared, so a predecessor finishing on the same day
                    // is kept.
                    if (m_Predecessors.Count == 1)
                    {
                        MPPRelation predecessor = m_Predecessors[0];
                        if (predecessor.Type == RelationEnum.FINISH_START
                            && predecessor.Duration.Duration == 0)
                        {
                            if (predecessor.RelTask.EarlyFinish.Date.Date > m_ConstraintDate.Date.Date)
                            {
                                RemoveRelation(predecessor);
                            }
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets the task successors.
        /// </summary>
        /// <param name="newValue">MPPRelationList.</param>
        /// <returns>Returns true if changes suffer, false otherwise.</returns>
        internal bool SetFieldTaskSuccessors(string newValue)
        {
            MPPRelationList oldSuccessors = m_Successors;
            MPPRelationList newSuccessors = new MPPRelationList(m_parentfile, newValue, null);
            // Lists with the same text form count as unchanged, and nothing is rebuilt.
            if (newSuccessors.ToString() == oldSuccessors.ToString())
            {
                return false;
            }
            // A link to a summary successor must be finish-to-start or start-to-start. Any other
            // type rejects the whole edit with false, where the predecessor setter throws.
            if (newSuccessors.Where(rel => { return rel.RelTask?.Summary.Bool == true; })
                         .ToList()
                         .Any(sumRel =>
                {
                    return sumRel.Type != RelationEnum.FINISH_START
                                && sumRel.Type != RelationEnum.START_START;
                }))
            {
                return false;
            }
            List<Task> previouslyLinkedTasks = new List<Task>();
            foreach (MPPRelation rel in m_Successors)
            {
                MPPRelation reverseRel = rel.RelTask.Predecessors.RelationForTask(this);
                rel.RelTask.Predecessors.remove(reverseRel);
                previouslyLinkedTasks.Add(rel.RelTask);
            }
            m_Successors.removeAll();
            foreach (MPPRelation rel in newSuccessors)
            {
                MPPRelation reverseRel;
                // Links that would form a cycle are silently left out and the rest are added, so
                // the method still returns true. The successor task comes first in the call, as
                // this task does in the predecessor setter.
                if (!m_parentfile.CheckForCicles(rel.RelTask, this))
                {
                    rel.ParentTask = this;
                    m_Successors.add(rel);
                    reverseRel = new MPPRelation(m_parentfile);
                    reverseRel.Duration = rel.Duration;
                    reverseRel.RelTask = this;
                    reverseRel.Type = rel.Type;
                    reverseRel.ParentTask = rel.RelTask;
                    rel.RelTask.Predecessors.add(reverseRel);
                    if (!previouslyLinkedTasks.Contains(rel.RelTask))
                    {
                        SetRelMode();
                        rel.RelTask.SetRelMode();
                        // Here the early-date shift applies to the successor task, per new link,
                        // when it is manual and not a summary.
                        if (rel.RelTask.IsManual && !rel.RelTask.Summary.Bool)
                        {
                            rel.RelTask.ChangeEarlyDatesForManual();
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Sets the task work.
        /// </summary>
        /// <param name="newValue">string value in H:mm format.</param>
        /// <returns>Returns true if changes suffer, false otherwise.</returns>
        private bool SetFieldWork(string newValue)
        {
            MPPWork newWork = new MPPWork(ParentFile, newValue);
            return SetFieldWork(newWork);
        }

        /// <summary>
        /// Sets the work.
        /// </summary>
        /// <param name="newValue">New work for the task.</param>
        /// <returns>Returns true if changes suffer, false otherwise.</returns>
        private bool SetFieldWork(MPPWork newWork)
        {
            // The stored work is replaced before the comparison, so an equal value still swaps in
            // the new object, then reports no change.
            MPPWork oldWork = m_Work;
            m_Work = newWork;
            if (newWork.MppValue == oldWork.MppValue)
            {
                return false;
            }
            // When hasWork is set, the result of SetWork with the old and new values is returned.
            // Otherwise any different value reports a change.
            if (hasWork)
            {
                return SetWork(oldWork, newWork);
            }
            return true;
        }

        #region variouse sets
        /// <summary>
        /// Shape of a method that reads a float value for a task over a date range.
        /// </summary>
        private delegate float GetTimephasedFloatValueDelegate(Task task, DateTime startDate, DateTime finishDate);

        //Microsoft Project 2003 Help lists the following default text styles:
        private enum TextStyleIndex
        {
            /// <summary>
            /// Members take consecutive values from 0, so InactiveStyle is 7.
            /// </summary>
            CriticalStyle = 0,
            NonCriticalStyle,
            MilestonesStyle,
            SummaryStyle,
            ProjectSummaryStyle,
            MarkedStyle,
            ExternalStyle,
            InactiveStyle
        }
        #endregion
        #region smallclasses
        /// <summary>
        /// defines the intervals that will incur on split durations
        /// </summary>
        public class Split
        {

            /// <summary>
            /// Both ends of a split are working-time offsets from the task start, measured with the
            /// task calendar, not calendar dates.
            /// </summary>
            public TimeSpan fromStart;
            public TimeSpan toFinish;

            public Split(Task task, DateTime start, DateTime finish)
            {
                MPXCalendar taskCalendar = task.GetCalendar(false, false);
                // A zero-length split is widened by adding whole days to its finish until the
                // working-time offset grows. Days that add no working time are skipped past.
                if (start != finish)
                {
                    fromStart = taskCalendar.getTimeSpan(task.m_Start, start, false);
                    toFinish = taskCalendar.getTimeSpan(task.m_Start, finish, false);
                }
                else
                {
                    fromStart = taskCalendar.getTimeSpan(task.m_Start, start, false);
                    do
                    {
                        finish = finish.AddDays(1);
                        toFinish = taskCalendar.getTimeSpan(task.m_Start, finish, false);
                    } while (fromStart == toFinish);
                }
            }

            /// <summary>
            /// Takes offsets as they are, with no calendar and no widening.
            /// </summary>
            public Split(TimeSpan start, TimeSpan finish)
            {
                fromStart = start;
                toFinish = finish;
            }

            /// <summary>
            /// Length of the split in working time, finish offset minus start offset.
            /// </summary>
            public TimeSpan Span()
            {
                return (toFinish - fromStart);
            }

            /// <summary>
            /// Shifts both ends by the same amount, so the length is unchanged.
            /// </summary>
            internal void AddSpan(TimeSpan span)
            {
                fromStart += span;
                toFinish += span;
            }

            /// <summary>
            /// Only this split's start is tested, inclusively, against each other split. For
            /// example, this 4h-6h against 2h-5h overlaps, while this 2h-5h against 4h-8h does not.
            /// </summary>
            internal bool Overlaps(List<Split> splits)
            {
                bool overlaps = false;
                foreach (Split split in splits)
                { 
                    if(this.fromStart >= split.fromStart
                       && this.fromStart <= split.toFinish)
                    {
                        overlaps = true;
                        break;
                    }
                }
                return overlaps;
            }

            /// <summary>
            /// Matches only a split with the same start and finish offsets. existingSplit is null
            /// when false is returned.
            /// </summary>
            internal bool Exists(List<Split> splits, out Split existingSplit)
            {
                bool exists = false;
                existingSplit = null;
                foreach (Split split in splits)
                {
                    // Both offsets must be equal. The first match in list order is returned.
                    if (this.fromStart == split.fromStart && this.toFinish == split.toFinish)
                    {
                        exists = true;
                        existingSplit = split;
                        break;
                    }
                }
                return exists;
            }

        } //end class Split
        #endregion
    }
}
