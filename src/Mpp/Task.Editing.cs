using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.src.schedule.MultipleBaselines;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// The helpers that SetField hands an edit to.
    /// </summary>
    public partial class Task : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        /// <summary>
        /// The field whose rules the entered text is checked against. A manual task keeps any
        /// text as its duration, start or finish, so these are checked as text (Text1).
        /// </summary>
        internal int SwitchManual(int field)
        {
            if (IsManual && (field == 29 || field == 35 || field == 36))
            {
                return 51;
            }
            return field;
        }

        /// <summary>
        /// Makes the task a blank row (true) or a real task again (false; every edit does this).
        /// </summary>
        public void SetNull(bool isNull)
        {
            m_isnull = isNull;
        }

        /// <summary>
        /// A task is a summary while it has subtasks.
        /// </summary>
        internal void SetSummary()
        {
            m_Summary.Bool = m_children.Count > 0;
        }

        /// <summary>
        /// The summary's percent complete: the done part of its subtasks' durations over their
        /// whole durations (3 of 6 days done gives 50%). Subtasks of no duration count alike.
        /// </summary>
        internal void SetSummaryPercent()
        {
            List<Task> tasks = GetAllChildren().Where(t => !t.IsNull && t.IsActive).ToList();
            if (tasks.Count == 0)
            {
                return;
            }
            decimal total = tasks.Sum(t => (decimal)t.m_Duration.MppValue);
            decimal percent = total > 0
                ? tasks.Sum(t => (decimal)t.m_Duration.MppValue * t.m_PercentComplete.Percent) / total
                : tasks.Average(t => t.m_PercentComplete.Percent);
            m_PercentComplete.Percent = percent;
            // The roll-up of an automatic summary takes its duration from its dates only after
            // this; the actual and remaining parts must split the new duration already, or a
            // summary not begun would look begun.
            if (!IsManual)
            {
                SetDuration();
            }
            SetActualAndRemainingDuration();
        }

        /// <summary>
        /// Sets the percent complete and what follows from it: the actual start (the start, once
        /// the task has begun), the actual finish (the finish, at 100%), the actual and
        /// remaining duration and work, and stop and resume (the date the done part reaches).
        /// </summary>
        internal void SetPercent(MPPPercent percent)
        {
            decimal value = percent.Percent;
            m_PercentComplete.Percent = value;
            m_PercentWorkComplete.Percent = value;
            if (value == 0)
            {
                m_ActualStart.Date = DateTime.MinValue;
            }
            else if (m_ActualStart.Date == DateTime.MinValue)
            {
                m_ActualStart.Date = m_Start.Date;
            }
            m_ActualFinish.Date = value >= 100 ? m_Finish.Date : DateTime.MinValue;
            SetActualAndRemainingDuration();
            double done = m_Work.MppValue * (double)value / 100;
            m_ActualWork = new MPPWork(m_parentfile, done, m_Work.Work * value / 100, m_Work.Type);
            m_RemainingWork = new MPPWork(m_parentfile, m_Work.MppValue - done, m_Work.Work - m_ActualWork.Work, m_Work.Type);
            SetMetrics(false, true);
            m_Stop.Date = m_Resume.Date = value > 0 && value < 100 ? m_CompleteThrough : DateTime.MinValue;
        }

        /// <summary>
        /// Where the task stands against the status date (today when none is set).
        /// </summary>
        internal void SetStatus()
        {
            DateTime statusDate = m_parentfile.ProjectHeader.StatusDate;
            if (statusDate == DateTime.MinValue)
            {
                statusDate = DateTime.Now;
            }
            if (m_PercentComplete.IsCompleted)
            {
                m_Status.StatusType = MPPStatusEnum.COMPLETE;
            }
            else if (m_Start.Date > statusDate)
            {
                m_Status.StatusType = MPPStatusEnum.FUTURE_TASK;
            }
            else
            {
                m_Status.StatusType = m_CompleteThrough >= statusDate ? MPPStatusEnum.ON_SCHEDULE : MPPStatusEnum.LATE;
            }
        }

        /// <summary>
        /// A custom WBS code is the one entered (an empty one returns to the computed code); the
        /// computed one is set by the file's WBS numbering.
        /// </summary>
        internal void SetWBSCode(string value, bool isCustom)
        {
            if (isCustom)
            {
                m_CustomWBS = value ?? string.Empty;
            }
            else
            {
                m_ComputedWBS = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Moves every subtask, at any depth, levelChange outline levels along with this task.
        /// </summary>
        internal void SetChildrenOutline(int levelChange)
        {
            foreach (Task child in GetAllChildrenSummariesIncluded())
            {
                child.m_OutlineLevel = child.m_OutlineLevelOriginal = child.m_OutlineLevel + levelChange;
            }
        }

        /// <summary>
        /// The first date entered in a wholly blank manual task: the other blank placeholders go,
        /// so the task is scheduled from that date and its duration.
        /// </summary>
        internal void SetBlankGroup()
        {
            if (m_ManualDurationText == string.Empty)
            {
                m_ManualDurationText = null;
            }
            if (m_ManualStartText == string.Empty)
            {
                m_ManualStartText = null;
            }
            if (m_ManualFinishText == string.Empty)
            {
                m_ManualFinishText = null;
            }
        }

        /// <summary>
        /// The links of the task, or its bar, changed: the link colours and rows kept per view
        /// are computed again when next drawn.
        /// </summary>
        internal void SetRelMode()
        {
            m_LinkColor.Clear();
            m_LinkRow.Clear();
        }

        /// <summary>
        /// Splits the duration by the percent complete: the actual part is done, the rest remains.
        /// </summary>
        internal void SetActualAndRemainingDuration()
        {
            m_ActualDuration = new MPPDuration(m_parentfile, (int)Math.Round(m_Duration.MppValue * (double)m_PercentComplete.Percent / 100, 2), m_Duration.TypeAsInt);
            m_RemainingDuration = m_Duration - m_ActualDuration;
        }

        /// <summary>
        /// Sets the actual duration: the percent complete becomes actual over duration, and an
        /// actual duration beyond the duration lengthens the duration to it (100%).
        /// </summary>
        private bool SetFieldActualDuration(string value)
        {
            if (!IsActive)
            {
                return false;
            }
            MPPDuration actual = new MPPDuration(ParentFile, value, null);
            if (!actual.correct)
            {
                return false;
            }
            if (actual.Duration < 0)
            {
                throw new FormatException(ParentFile.Lang.ValueForKey("kDuration_ErrorMessage"));
            }
            if (m_ActualDuration != null && m_ActualDuration.MppValue == actual.MppValue)
            {
                return false;
            }
            bool mustUpdateTask = false;
            if (actual.MppValue > m_Duration.MppValue)
            {
                mustUpdateTask |= SetFieldDuration(new MPPDuration(ParentFile, actual) { Estimated = false }, value);
            }
            decimal percent = m_Duration.MppValue > 0 ? Math.Min(100, (decimal)actual.MppValue / (decimal)m_Duration.MppValue * 100) : 100;
            mustUpdateTask |= SetFieldPercentComplete(new MPPPercent(ParentFile, percent));
            return mustUpdateTask;
        }

        /// <summary>
        /// Reads the actual finish as SetFieldActualStart(string) reads the actual start.
        /// </summary>
        private bool SetFieldActualFinish(string value)
        {
            if (!IsActive)
            {
                return false;
            }
            DateTime newActualFinish;
            if (value == string.Empty || value.ToUpperInvariant() == "NA")
            {
                newActualFinish = DateTime.MinValue;
            }
            else if (!ParseDate(value, out newActualFinish, true))
            {
                return false;
            }
            return SetFieldActualFinish(new MPPDate(ParentFile, newActualFinish));
        }

        /// <summary>
        /// After the duration changed: splits that would come after the end of the work go.
        /// </summary>
        internal void UpdateSplits()
        {
            TimeSpan work = m_Duration.Span();
            TimeSpan gaps = TimeSpan.Zero;
            foreach (Split split in m_splits.OrderBy(s => s.fromStart).ToList())
            {
                if (split.fromStart - gaps >= work)
                {
                    m_splits.Remove(split);
                }
                else
                {
                    gaps += split.Span();
                }
            }
            m_Splits.Clear();
            m_Splits.AddRange(m_splits);
        }

        /// <summary>
        /// Interrupts the work from start to finish; the work after it, and later splits, move
        /// on by the split's length. Returned is the split's length taken from the working time
        /// up to the old finish (negative), by which a fixed-duration task's duration changes so
        /// that its finish stays. A split outside the work, or inside another split, is refused
        /// with zero.
        /// </summary>
        internal TimeSpan AddSplit(DateTime start, DateTime finish)
        {
            if (IsSummary || IsNull || m_Duration.MppValue <= 0 || start <= m_Start.Date || finish < start)
            {
                return TimeSpan.Zero;
            }
            Split split = new Split(this, start, finish);
            TimeSpan workBefore = split.fromStart - TimeSpan.FromTicks(m_splits.Where(s => s.fromStart < split.fromStart).Sum(s => s.Span().Ticks));
            if (workBefore <= TimeSpan.Zero || workBefore >= m_Duration.Span() || split.Overlaps(m_splits))
            {
                return TimeSpan.Zero;
            }
            foreach (Split later in m_splits.Where(s => s.fromStart > split.fromStart))
            {
                later.AddSpan(split.Span());
            }
            m_splits.Add(split);
            m_splits.Sort((a, b) => a.fromStart.CompareTo(b.fromStart));
            UpdateSplits();
            return split.Span().Negate();
        }

        /// <summary>
        /// After the finish of a task moved: with isAutomatic the duration is taken again from
        /// the dates; the done part stays, so the percent is rescaled (50% of 4 days is 25% of 8
        /// days), up to 100%.
        /// </summary>
        internal void UpdatePercentCompleteAfterEditingFinishDate(MPPDuration oldDuration, bool isAutomatic)
        {
            if (isAutomatic)
            {
                SetDuration();
            }
            if (m_PercentComplete.Percent > 0)
            {
                decimal percent = m_Duration.MppValue > 0
                    ? Math.Min(100, m_PercentComplete.Percent * (decimal)oldDuration.MppValue / (decimal)m_Duration.MppValue)
                    : 100;
                SetPercent(new MPPPercent(m_parentfile, percent));
            }
            else
            {
                SetActualAndRemainingDuration();
            }
        }

        /// <summary>
        /// Duration, start and finish all hold blank placeholder text.
        /// </summary>
        internal bool AllBlank()
        {
            return IsBlank;
        }

        /// <summary>
        /// After an indent or outdent: links of this task or its subtasks that now join a task
        /// to one of its own summaries go.
        /// </summary>
        internal void CheckPredecessors()
        {
            List<Task> tasks = GetAllChildrenSummariesIncluded();
            tasks.Insert(0, this);
            foreach (Task task in tasks)
            {
                foreach (MPPRelation relation in task.m_Predecessors.Concat(task.m_Successors).ToList())
                {
                    if (task.IsSubtaskOf(relation.RelTask) || relation.RelTask.IsSubtaskOf(task))
                    {
                        task.RemoveRelation(relation);
                    }
                }
            }
        }

        /// <summary>
        /// Removes a predecessor or successor link of this task, and its mirror on the other task.
        /// </summary>
        internal void RemoveRelation(MPPRelation relation)
        {
            bool isPredecessor = m_Predecessors.Contains(relation);
            (isPredecessor ? m_Predecessors : m_Successors).remove(relation);
            MPPRelationList other = isPredecessor ? relation.RelTask.m_Successors : relation.RelTask.m_Predecessors;
            MPPRelation mirror = other.RelationForTask(this);
            if (mirror != null)
            {
                other.remove(mirror);
            }
        }

        /// <summary>
        /// The nearest row above at this task's outline level or higher: the sibling above, or
        /// the parent when the task is its first subtask.
        /// </summary>
        internal Task AboveSameLevel()
        {
            int row = m_parentfile.AllTasks.IndexOf(this);
            for (int i = row - 1; i >= 0; i--)
            {
                Task task = m_parentfile.AllTasks[i];
                if (task.m_OutlineLevel <= m_OutlineLevel)
                {
                    return task;
                }
            }
            return null;
        }

        /// <summary>
        /// The row directly above.
        /// </summary>
        internal Task AboveTask()
        {
            int row = m_parentfile.AllTasks.IndexOf(this);
            return row > 0 ? m_parentfile.AllTasks[row - 1] : null;
        }

        /// <summary>
        /// After an outdent: the task takes its place right after its old parent, and the
        /// siblings below it become its subtasks.
        /// </summary>
        internal void BelowSameLevel(Task oldParent)
        {
            m_parent.m_children.Remove(this);
            m_parent.m_children.Insert(m_parent.m_children.IndexOf(oldParent) + 1, this);
            int row = m_parentfile.AllTasks.IndexOf(this);
            foreach (Task sibling in oldParent.m_children.Where(t => m_parentfile.AllTasks.IndexOf(t) > row).ToList())
            {
                oldParent.m_children.Remove(sibling);
                m_children.Add(sibling);
                sibling.m_parent = this;
                sibling.CheckPredecessors();
            }
        }

        /// <summary>
        /// Records a baseline field the user entered, with its baseline (0 for Baseline, 1-10).
        /// </summary>
        internal void AddToManuallySetBaselineFields(int field)
        {
            int baseline = 0;
            if (field >= 482 && field <= 536)
            {
                baseline = (field - 482) / 11 + 1;
            }
            else if (field >= 544 && field <= 598)
            {
                baseline = (field - 544) / 11 + 6;
            }
            else if (field >= 1299 && field <= 1331)
            {
                baseline = (field - 1299) / 3;
            }
            if (!ManuallySetBaselineFields.Any(p => p.Field == field))
            {
                ManuallySetBaselineFields.Add(new BaselineFieldPair { Baseline = baseline, Field = field });
            }
        }

        /// <summary>
        /// The subtasks at any depth that are no summaries, in row order.
        /// </summary>
        public List<Task> GetAllChildren()
        {
            return GetAllChildrenPDM().Where(t => !t.IsSummary).ToList();
        }

        /// <summary>
        /// The subtasks at any depth, summaries included, in row order.
        /// </summary>
        public List<Task> GetAllChildrenSummariesIncluded()
        {
            return GetAllChildrenPDM();
        }
    }
}
