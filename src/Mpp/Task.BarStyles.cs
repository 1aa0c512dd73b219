using System;
using System.Collections.Generic;
using ValdeTra.Support.Collections;
using ValdeTra.Mpp.Formatting;
using System.Text;

namespace ValdeTra.Mpp
{
    #region Task
    /// <summary>
    /// Represents a task in an MPP file.
    /// </summary>
    public partial class Task : ValdeTra.Support.Collections.ICloneable, System.IDisposable
    {
        /// <summary>
        /// Gets whether this task has a baseline.
        /// </summary>
        public bool HasBaseline
        { get { return (System.DateTime)this.BaselineStart != System.DateTime.MinValue && (System.DateTime)this.BaselineFinish != System.DateTime.MinValue; } }

        /// <summary>
        /// Shifts a subproject task's X offset by the gap between the subproject's start date and
        /// the master file's start date, scaled by pixels per day. For example, a subproject
        /// starting 3 days after the master at 20 pixels per day adds 60, and an earlier start
        /// subtracts. Convert.ToInt32 rounds to the nearest integer, taking the even one on a tie,
        /// so 2.5 becomes 2. Nothing changes unless both ParentFile and IsFromSubProject are set.
        /// </summary>
        internal void CorrectOffsetForSubprojects(MPPFile mpp, ref MPPPoint Offset, double pixelsperday)
        {
            if (this.ParentFile != null && IsFromSubProject != null)
            {
                MPPFile ProjectFile = (MPPFile)mpp.SubProjects[IsFromSubProject];
                double partialDaysDiff = (ProjectFile.ProjectHeader.StartDate - mpp.ProjectHeader.StartDate).TotalDays;
                Offset.X += System.Convert.ToInt32(partialDaysDiff * pixelsperday);
            }
        }


        /// <summary>
        /// Treats every bit set in mType as a requirement the task must meet and returns false at
        /// the first one it fails. With mType 0 only the final HideBar test applies. For example,
        /// Task_Critical together with Task_Milestone passes a critical milestone, but a
        /// noncritical milestone fails at the critical test.
        /// </summary>
        public static bool CheckStyleGanttShow(Task mTask, long mType)
        {
            // The Black, Gray50, Gray75 and Yellow bits fail the task outright, whatever its
            // properties.
            if ((mType & (long)StyleFilter.Task_Black) == (long)StyleFilter.Task_Black) { return false; }
            if ((mType & (long)StyleFilter.Task_Gray50) == (long)StyleFilter.Task_Gray50) { return false; }
            if ((mType & (long)StyleFilter.Task_Gray75) == (long)StyleFilter.Task_Gray75) { return false; }
            if ((mType & (long)StyleFilter.Task_Yellow) == (long)StyleFilter.Task_Yellow) { return false; }
            if ((mType & (long)StyleFilter.Task_Critical) == (long)StyleFilter.Task_Critical)
            {
                if (!mTask.Critical.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Noncritical) == (long)StyleFilter.Task_Noncritical)
            {
                if (mTask.Critical.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Normal) == (long)StyleFilter.Task_Normal)
            {
                // A normal task must not be a summary, a milestone or a subproject, and must not
                // have UniqueID 0. The non-short-circuit | evaluates all four terms.
                if ((mTask.Summary.Bool | mTask.Milestone.Bool | mTask.IsSubproject | (mTask.UniqueID == 0))) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Milestone) == (long)StyleFilter.Task_Milestone)
            {
                if (!mTask.Milestone.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Other) == (long)StyleFilter.Task_Other)
            {
                // Task_Other passes only a task that is a summary, has UniqueID 0 or is a
                // subproject, and that also has a UniqueID of at least 0 and is not recurring.
                if (((!mTask.Summary.Bool && mTask.UniqueID != 0) && !mTask.IsSubproject) || ((mTask.UniqueID < 0) || mTask.Recurring.Bool))
                {
                    return false;
                }
            }
            if ((mType & (long)StyleFilter.Task_Project_Summary_Task) == (long)StyleFilter.Task_Project_Summary_Task)
            {
                // Only the task with UniqueID 0 or a subproject passes as a project summary.
                if ((mTask.UniqueID != 0) && !mTask.IsSubproject) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Split_Task) == (long)StyleFilter.Task_Split_Task)
            {
                // Split_Task requires a negative UniqueID.
                if (mTask.UniqueID >= 0) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Splits) == (long)StyleFilter.Task_Splits)
            {
                if (mTask.Splits.Count == 0) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Marked) == (long)StyleFilter.Task_Marked)
            {
                if (!mTask.Marked.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_External) == (long)StyleFilter.Task_External)
            {
                // A null ExternalTask counts as not external, so the task fails.
                if (mTask.ExternalTask == null || !mTask.ExternalTask.Bool) { return false; }
            }
            // Each of Flag1 to Flag20 passes only when the task's matching flag is true.
            if ((mType & (long)StyleFilter.Task_Flag1) == (long)StyleFilter.Task_Flag1)
            {
                if (!mTask.Flag1.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag2) == (long)StyleFilter.Task_Flag2)
            {
                if (!mTask.Flag2.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag3) == (long)StyleFilter.Task_Flag3)
            {
                if (!mTask.Flag3.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag4) == (long)StyleFilter.Task_Flag4)
            {
                if (!mTask.Flag4.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag5) == (long)StyleFilter.Task_Flag5)
            {
                if (!mTask.Flag5.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag6) == (long)StyleFilter.Task_Flag6)
            {
                if (!mTask.Flag6.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag7) == (long)StyleFilter.Task_Flag7)
            {
                if (!mTask.Flag7.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag8) == (long)StyleFilter.Task_Flag8)
            {
                if (!mTask.Flag8.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag9) == (long)StyleFilter.Task_Flag9)
            {
                if (!mTask.Flag9.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag10) == (long)StyleFilter.Task_Flag10)
            {
                if (!mTask.Flag10.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag11) == (long)StyleFilter.Task_Flag11)
            {
                if (!mTask.Flag11.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag12) == (long)StyleFilter.Task_Flag12)
            {
                if (!mTask.Flag12.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag13) == (long)StyleFilter.Task_Flag13)
            {
                if (!mTask.Flag13.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag14) == (long)StyleFilter.Task_Flag14)
            {
                if (!mTask.Flag14.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag15) == (long)StyleFilter.Task_Flag15)
            {
                if (!mTask.Flag15.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag16) == (long)StyleFilter.Task_Flag16)
            {
                if (!mTask.Flag16.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag17) == (long)StyleFilter.Task_Flag17)
            {
                if (!mTask.Flag17.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag18) == (long)StyleFilter.Task_Flag18)
            {
                if (!mTask.Flag18.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag19) == (long)StyleFilter.Task_Flag19)
            {
                if (!mTask.Flag19.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag20) == (long)StyleFilter.Task_Flag20)
            {
                if (!mTask.Flag20.Bool) { return false; }
            }
            // Summary_Rollup, Progress and Progress_Estimated fail the task outright, like the
            // colour bits above.
            if ((mType & (long)StyleFilter.Task_Summary_Rollup) == (long)StyleFilter.Task_Summary_Rollup) { return false; }
            if ((mType & (long)StyleFilter.Task_Progress) == (long)StyleFilter.Task_Progress) { return false; }
            if ((mType & (long)StyleFilter.Task_Progress_Estimated) == (long)StyleFilter.Task_Progress_Estimated) { return false; }
            if ((mType & (long)StyleFilter.Task_Manually_Scheduled) == (long)StyleFilter.Task_Manually_Scheduled)
            {
                // A null TaskMode or AUTO_SCHEDULED fails the task, and any other mode passes.
                if ((mTask.TaskMode == null) || (mTask.TaskMode.TaskMode == MPPTaskModeEnum.AUTO_SCHEDULED)) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_With_Placeholder) == (long)StyleFilter.Task_With_Placeholder)
            {
                if (!mTask.HasPlaceholder) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Like_Placeholder) == (long)StyleFilter.Task_Like_Placeholder)
            {
                // Passes only a task that has a placeholder, has no placeholder duration, and has
                // PlaceholderStart equal to PlaceholderFinish. The ^ on two bools is true when
                // they differ.
                if (((mTask.PlaceholderDuration || !mTask.HasPlaceholder) || (mTask.PlaceholderStart ^ mTask.PlaceholderFinish))) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Schedule_from_Start) == (long)StyleFilter.Task_Schedule_from_Start)
            {
                // Requires a placeholder whose start is not itself a placeholder.
                if (mTask.PlaceholderStart || !mTask.HasPlaceholder) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Schedule_from_Finish) == (long)StyleFilter.Task_Schedule_from_Finish)
            {
                // Requires a placeholder whose finish is not a placeholder. It also fails the task
                // when a placeholder duration comes with a real start.
                if (((mTask.PlaceholderFinish || !mTask.HasPlaceholder) || ((mTask.PlaceholderDuration && !mTask.PlaceholderStart)))) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Duration_Tuned) == (long)StyleFilter.Task_Duration_Tuned) { return false; }
            if ((mType & 1125899906842624L) == 1125899906842624L) { return false; }
            // HideBar is tested last, so a hidden bar fails even when mType is 0.
            if (mTask.HideBar.Bool) { return false; }
            return true;
        }

        /// <summary>
        /// Works as the exclusion side of the show check: each set bit returns false when the task
        /// has the property that bit names. Colour bits, Summary_Rollup, the progress bits,
        /// Duration_Tuned and HideBar are not tested here, and Task_Doing is tested only here. With
        /// mType 0 the method returns true.
        /// </summary>
        public static bool CheckStyleGanttHide(Task mTask, long mType)
        {
            if ((mType & (long)StyleFilter.Task_Critical) == (long)StyleFilter.Task_Critical)
            {
                if (mTask.Critical.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Noncritical) == (long)StyleFilter.Task_Noncritical)
            {
                if (!mTask.Critical.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Normal) == (long)StyleFilter.Task_Normal)
            {
                // Task_Normal matches here when the task is a summary or milestone, a subproject
                // or has UniqueID 0: the tasks the show check takes as not normal.
                if ((!mTask.Summary.Bool && !mTask.Milestone.Bool)
                    && !(mTask.IsSubproject || mTask.UniqueID == 0))
                { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Milestone) == (long)StyleFilter.Task_Milestone)
            {
                // Only non-summary milestones are excluded, so a milestone that is also a summary
                // passes.
                if ((mTask.Milestone.Bool && !mTask.Summary.Bool)) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Other) == (long)StyleFilter.Task_Other)
            {
                // Excludes a summary, UniqueID 0 or subproject task with a non-negative UniqueID.
                // Unlike the show check, a recurring task is not considered.
                if ((mTask.Summary.Bool || mTask.UniqueID == 0
                    || mTask.IsSubproject)
                    && (mTask.UniqueID >= 0)) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Project_Summary_Task) == (long)StyleFilter.Task_Project_Summary_Task)
            {
                // Excludes the same tasks that the show check accepts as a project summary.
                if ((mTask.UniqueID == 0 || mTask.IsSubproject)) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Split_Task) == (long)StyleFilter.Task_Split_Task)
            {
                // Excludes tasks with a negative UniqueID, which are the tasks the show check
                // takes as split tasks.
                if ((mTask.UniqueID < 0)) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Splits) == (long)StyleFilter.Task_Splits)
            {
                if (mTask.Splits.Count != 0) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Marked) == (long)StyleFilter.Task_Marked)
            {
                if (mTask.Marked.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_External) == (long)StyleFilter.Task_External)
            {
                if (mTask.ExternalTask != null && mTask.ExternalTask.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag1) == (long)StyleFilter.Task_Flag1)
            {
                if (mTask.Flag1.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag2) == (long)StyleFilter.Task_Flag2)
            {
                if (mTask.Flag2.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag3) == (long)StyleFilter.Task_Flag3)
            {
                if (mTask.Flag3.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag4) == (long)StyleFilter.Task_Flag4)
            {
                if (mTask.Flag4.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag5) == (long)StyleFilter.Task_Flag5)
            {
                if (mTask.Flag5.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag6) == (long)StyleFilter.Task_Flag6)
            {
                if (mTask.Flag6.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag7) == (long)StyleFilter.Task_Flag7)
            {
                if (mTask.Flag7.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag8) == (long)StyleFilter.Task_Flag8)
            {
                if (mTask.Flag8.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag9) == (long)StyleFilter.Task_Flag9)
            {
                if (mTask.Flag9.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag10) == (long)StyleFilter.Task_Flag10)
            {
                if (mTask.Flag10.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag11) == (long)StyleFilter.Task_Flag11)
            {
                if (mTask.Flag11.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag12) == (long)StyleFilter.Task_Flag12)
            {
                if (mTask.Flag12.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag13) == (long)StyleFilter.Task_Flag13)
            {
                if (mTask.Flag13.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag14) == (long)StyleFilter.Task_Flag14)
            {
                if (mTask.Flag14.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag15) == (long)StyleFilter.Task_Flag15)
            {
                if (mTask.Flag15.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag16) == (long)StyleFilter.Task_Flag16)
            {
                if (mTask.Flag16.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag17) == (long)StyleFilter.Task_Flag17)
            {
                if (mTask.Flag17.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag18) == (long)StyleFilter.Task_Flag18)
            {
                if (mTask.Flag18.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag19) == (long)StyleFilter.Task_Flag19)
            {
                if (mTask.Flag19.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Flag20) == (long)StyleFilter.Task_Flag20)
            {
                if (mTask.Flag20.Bool) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Manually_Scheduled) == (long)StyleFilter.Task_Manually_Scheduled)
            {
                // Only MANUALLY_SCHEDULED is excluded, and a null TaskMode passes.
                if (mTask.TaskMode != null && mTask.TaskMode.TaskMode == MPPTaskModeEnum.MANUALLY_SCHEDULED) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Doing) == (long)StyleFilter.Task_Doing)
            {
                // Task_Doing excludes a task whose IsActive is true.
                if (mTask.IsActive) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_With_Placeholder) == (long)StyleFilter.Task_With_Placeholder)
            {
                if (mTask.HasPlaceholder) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Like_Placeholder) == (long)StyleFilter.Task_Like_Placeholder)
            {
                // Only the placeholder duration is tested here, while the show check also tests
                // the placeholder start and finish.
                if ((mTask.PlaceholderDuration)) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Schedule_from_Start) == (long)StyleFilter.Task_Schedule_from_Start)
            {
                if (mTask.PlaceholderStart) { return false; }
            }
            if ((mType & (long)StyleFilter.Task_Schedule_from_Finish) == (long)StyleFilter.Task_Schedule_from_Finish)
            {
                if (mTask.PlaceholderFinish) { return false; }
            }
            return true;
        }

        /// <summary>
        /// Returns the progress-line offset for mDate in metric units, or -1 when mDate falls
        /// before the day of the progress-line start. It turns elapsed days into a percent of the
        /// task's duration, caps that percent at PercentComplete, and scales the metric span by it.
        /// It then adds the gap to the calendar's next working date. Any exception is caught and
        /// yields 0.0, including a zero PDuration.Duration, which raises a decimal divide-by-zero.
        /// </summary>
        public double GetMetricPercentCompleteForDate(DateTime mDate, ViewData mView)
        {
            double ret = 0.0;
            try
            {
                // Start, Duration, MetricStart and MetricFinish are all read for the view's
                // ProgressLinesRelationTo setting, so every value in this method refers to the
                // same reference.
                DateTime PS = ProgressLineStart.Start(mView.ProgressLines.ProgressLinesRelationTo.Value).Date;
                DateTime PStart = new DateTime(PS.Year, PS.Month, PS.Day, 0, 0, 0);
                MPPDuration PDuration = ProgressLineStart.Duration(mView.ProgressLines.ProgressLinesRelationTo.Value);
                Decimal percent = 0;
                // Adding one day counts mDate itself. If mDate is the start day, dayCount is 1; if
                // it is the day before, dayCount is 0 and the method returns -1.
                TimeSpan days = mDate.Date.AddDays(1.0) - PStart;
                int dayCount = days.Days;
                if (dayCount <= 0)
                {
                    ret = -1.0;
                }
                else
                {

                    // For example, a Duration of 10 with dayCount 4 gives 40 percent. This value
                    // can exceed 100 once dayCount passes the duration, and the cap below then
                    // limits it.
                    percent = new decimal(100) / PDuration.Duration * (decimal)dayCount;


                    // The percent is capped at the task's actual PercentComplete, so a task 25
                    // percent done at day 4 of 10 yields 25, not 40.
                    if (this.PercentComplete.Percent < percent) { percent = this.PercentComplete.Percent; }
                    double metricStart = ProgressLineStart.MetricStart(mView.ProgressLines.ProgressLinesRelationTo.Value);
                    double metricSpan = (ProgressLineStart.MetricFinish(mView.ProgressLines.ProgressLinesRelationTo.Value) - metricStart);

                    // The result is a share of the metric span, not a position. For example, a
                    // span of 0.5 at 40 percent gives 0.2, and metricStart is not added.
                    double dayincrement = (metricSpan * (double)percent) / 100.0;

                    // The span share is then used as a number of days from the start date, so that
                    // the calendar can be consulted.
                    DateTime Date = ProgressLineStart.Start(mView.ProgressLines.ProgressLinesRelationTo.Value).Date.AddDays(dayincrement);

                    // The gap from that date to the project calendar's getNextWorkingDate, in
                    // days, is added to the result. This pushes it forward whenever the date lands
                    // outside working time.
                    double workincrement = ParentFile.GetProjectCalendar().getNextWorkingDate(Date).Subtract(Date).TotalDays;
                    dayincrement += workincrement;


                    ret = dayincrement;
                }
            }
            catch (System.Exception) { }
            return ret;
        }

        /// <summary>
        /// Gives the progress line's anchor point: the X of ProgressLineStart.Middle shifted by the
        /// metric offset, with Y kept unchanged. For a non-milestone, a -1 from
        /// GetMetricPercentCompleteForDate shifts X left by one full mWidth.
        /// </summary>
        internal MPPPointF GetProgressLineStart(MPPFile mFile, DateTime mDate, ViewData mView, float mWidth, float mUnitSize)
        {
            double xOffset;
            if (!this.Milestone.Bool)
            {
                xOffset = (this.GetMetricPercentCompleteForDate(mDate, mView) * (double)mWidth);
            }
            else
            {
                // A milestone uses its metric start instead of the percent, rounded up to a whole
                // multiple of mUnitSize on the next line.
                double d = ProgressLineStart.MetricStart(mView.ProgressLines.ProgressLinesRelationTo.Value) * (double)mWidth;
                // Rounds d up to a multiple of mUnitSize. For example, d 45 with unit 20 gives
                // 45/20 = 2.25, which truncates to 2; the fraction adds 1, giving 3 * 20 = 60. A d
                // of 40 divides exactly and stays 40.
                xOffset = (double)(int)(((int)(d / (double)mUnitSize) + ((int)(d / (double)mUnitSize) == d / (double)mUnitSize ? 0 : 1)) * (double)mUnitSize);
            }
            return new MPPPointF((float)(ProgressLineStart.Middle.X + xOffset), ProgressLineStart.Middle.Y);
        }

        /// <summary>
        /// Derives m_Standard from the view's row-0 bar styles that match this task. Starting from
        /// m_Standard 0, it ends holding a style's Standard only when the first matching style has
        /// no per-view override and a Standard above 0, and no further style matches. An override,
        /// a zero Standard or a second match sets it to 0 and stops the loop. If no style matches,
        /// m_Standard is left as it was.
        /// </summary>
        public void SetStandard(MPPFile mFile, ViewData mView)
        {
            // The width is fixed at 100 because SetDrawStartFinish is used here only for its pass
            // or fail result, not for coordinates.
            float mWidth = 100.0f;

            int row = 0;

            // The method returns early without touching the bar text lengths for a null view, a
            // null task, a non-Gantt view or a view without bar styles.
            if (mView == null) { return; }
            if (IsNull) { return; }
            if (mView.ScreenType != ScreenTypes.GANTT_CHART) { return; }
            if (mView.BarStyles == null) { return; }

            ArrayList barStyles = mView.BarStyles;
            Format format;

            TextStyle[] txtstyles = mView.TextStyles;

            // Styles is keyed by view name; when it has no Format for this view, format is null
            // and no override is searched.
            format = (Format)this.Styles[mView.Name];



            // Both bar text lengths are reset to -1 on every call that gets past the early
            // returns.
            this.LeftBarTextLength = this.RightBarTextLength = -1;
            foreach (BarStyleGanttChart mLoop in barStyles)
            {
                if (mLoop.Style_Row != row) { continue; }
                if (!CheckStyleGantt(this, mLoop.Style_ShowForTasks, mLoop.Style_HideForTasks)) { continue; }
                // Bars of a collapsed summary are skipped only when the layout has both
                // AlwaysRollup and HideRollup set.
                if ((mView.GLayout.AlwaysRollup && mView.GLayout.HideRollup && this.Summary.Bool && this.Collapsed)) { continue; }
                // SetDrawStartFinish is given the style's From and To; its out values are unused
                // here, and a false result skips the style.
                if (!SetDrawStartFinish(this, out double sx, out double sy, mLoop.Style_From, mLoop.Style_To, mWidth, true)) { continue; }

                // Bar_Type 2 styles are skipped whenever the layout turns ShowSplit off.
                if (mLoop.Bar_Type == 2 && !mView.GLayout.ShowSplit) { continue; }



                BarStyleGanttChartEx styleEx = null;
                if (format != null && (format.HasBarStyles))
                {
                    // The first non-null per-view override with the same Bar_Type as the base
                    // style is used. Null entries are passed over here, while SetLinksColor throws
                    // on them.
                    foreach (BarStyleGanttChartEx mExLoop in format.BarStyles)
                    {
                        if ((mExLoop != null) && (mExLoop.Bar_Type == mLoop.Bar_Type))
                        {
                            styleEx = mExLoop;
                            break;
                        }
                    }
                }

                TextStyle caption_left = txtstyles[(int)TextPositions.TEXTPOS_LEFT];
                TextStyle caption_right = txtstyles[(int)TextPositions.TEXTPOS_RIGHT];
                TextStyle caption_inside = txtstyles[(int)TextPositions.TEXTPOS_INSIDE];
                TextStyle caption_above = txtstyles[(int)TextPositions.TEXTPOS_ABOVE];
                TextStyle caption_below = txtstyles[(int)TextPositions.TEXTPOS_BELOW];

                if (styleEx != null)
                {
                    m_Standard = 0;
                    break;
                }
                else
                {
                    if ((mLoop.Standard > 0) && (m_Standard == 0))
                    {
                        m_Standard = mLoop.Standard;
                    }
                    else
                    {
                        m_Standard = 0;
                        break;
                    }
                }

            }
        }

        /// <summary>
        /// Finds the first style on mRow that matches the task and spans from the project-start
        /// metric to either the start or the finish metric. It returns that bar's start point,
        /// vertically centred on the bar. It returns false with a default point when no style
        /// qualifies.
        /// </summary>
        public bool GetTaskStartPoint(MPPFile mFile, ViewData mView, float mWidth, MPPPoint mOffset, int mRow,  float mUnitSize, out MPPPoint mOffsetRet)
        {
            bool ret = false;
            mOffsetRet = new MPPPoint();

            foreach (BarStyleGanttChart mLoop in mView.BarStyles)
            {
                if (mLoop.Style_Row != mRow) { continue; }
                if (!CheckStyleGantt(this, mLoop.Style_ShowForTasks, mLoop.Style_HideForTasks)) { continue; }
                if ((mLoop.Style_From != (int)ProgressLineMetric.Metric_Project_Start)) { continue; }
                if ((mLoop.Style_To != (int)ProgressLineMetric.Metric_Project_Start) && (mLoop.Style_To != (int)ProgressLineMetric.Metric_Project_Finish))
                { continue; }

                if ((mView.GLayout.AlwaysRollup && mView.GLayout.HideRollup && this.Summary.Bool && this.Collapsed)) { continue; }

                double xOffset;

                // A milestone starts at offset 0, and other tasks start at their metric start
                // scaled by mWidth.
                if (this.Milestone.Bool)
                {
                    xOffset = 0.0;
                }
                else
                {
                    xOffset = this.ProgressLineStart.MetricStart(mView.ProgressLines.ProgressLinesRelationTo.Value) * (double)mWidth;
                }

                // Rounding applies only when RoundBars is set and the bottom timescale tier is in
                // days or a larger unit. The task's start hour and minute must also equal the
                // file's default start time.
                if (mView.GLayout.RoundBars && ((int)mView.Timescale.BottomTier.Units >= (int)TimeScaleUnits.TIMESCALEUNIT_DAYS))
                {
                    if (this.Start.Date.Hour == mFile.DateTimeSettings.DefaultStartTimeAsDate.Hour)
                    {
                        if (this.Start.Date.Minute == mFile.DateTimeSettings.DefaultStartTimeAsDate.Minute)
                        {
                            // Truncates down to a unit boundary, so 47 with unit 20 becomes 40.
                            // This differs from the milestone rounding in GetProgressLineStart,
                            // which rounds up.
                            xOffset = ((int)(xOffset / mUnitSize)) * mUnitSize;
                        }
                    }
                }
                // The offset is truncated to int when it is added, and Y is moved down by half the
                // layout's bar height.
                mOffsetRet.X = mOffset.X + (int)xOffset; mOffsetRet.Y = mOffset.Y + (mView.GLayout.BarHeight / 2);
                ret = true;
                break;
            }
            return ret;
        }

        /// <summary>
        /// Records, per view name, which start, middle and end shapes the task's bar has, the link
        /// colour and the style row. It uses each matching style whose show mask lacks
        /// Task_Links_hide and whose span is drawable. Later styles replace earlier ones, except
        /// that once a style ending at the finish metric has been recorded, only styles that also
        /// end there can replace it. The method does nothing for non-Gantt views or a null task.
        /// </summary>
        public void SetLinksColor(MPPFile mFile, string mView)
        {
            if(IsNull) { return; }
            Format format;
            ArrayList barStyles = mFile.Views[mView].BarStyles;

            format = (Format)this.Styles[mView];
            ScreenTypes vt = mFile.Views[mView].ScreenType;

            if (vt == ScreenTypes.GANTT_CHART)
            {
                bool HaveEnd = false;
                foreach (BarStyleGanttChart mLoop in barStyles)
                {
                    if (!CheckStyleGantt(this, mLoop.Style_ShowForTasks, mLoop.Style_HideForTasks)) { continue; }
                    BarStyleGanttChartEx styleEx = null;

                    if (format != null && (format.HasBarStyles))
                    {
                        foreach (BarStyleGanttChartEx mExLoop in format.BarStyles)
                        {
                            // A null override entry throws before the try block, so this message
                            // reaches the caller without the "Link Color: " prefix.
                            if (mExLoop == null) { throw new System.Exception("mLoop is null"); }
                            if (mExLoop.Bar_Type == mLoop.Bar_Type)
                            {
                                styleEx = mExLoop;
                                break;
                            }
                        }
                    }
                    try
                    {
                        bool useRGB = mLoop.Color_RGB;
                        if ((mLoop.Style_ShowForTasks & (long)StyleFilter.Task_Links_hide) != (long)StyleFilter.Task_Links_hide)
                        {
                            bool drawFinish;

                            if (!SetDrawStartFinish(this, out double x, out double y, mLoop.Style_From, mLoop.Style_To, 1.0f, true)) { continue; }

                            drawFinish = mLoop.Style_To == (int)ProgressLineMetric.Metric_Project_Finish;
                            
                            // After a bar reaching the finish metric has been recorded, bars that
                            // stop short of it are ignored, so the link colour follows the
                            // full-length bar.
                            if (HaveEnd && !drawFinish) { continue; }

                            HaveEnd |= drawFinish;

                            // Values from an earlier matching style are removed so that the
                            // assignments below replace them. LinkRow in particular is filled with
                            // Add rather than by index.
                            if (this.LinkColor.ContainsKey(mView))
                            {
                                this.LinkColor.Remove(mView);
                            }
                            if (this.LinkRow.Contains(mView))
                            {
                                this.LinkRow.Remove(mView);
                            }
                            if (this.Metrics.ShapeStart.ContainsKey(mView))
                            {
                                this.Metrics.ShapeStart.Remove(mView);
                            }
                            if (this.Metrics.ShapeMiddle.ContainsKey(mView))
                            {
                                this.Metrics.ShapeMiddle.Remove(mView);
                            }
                            if (this.Metrics.ShapeFinish.ContainsKey(mView))
                            {
                                this.Metrics.ShapeFinish.Remove(mView);
                            }


                            // An override found by Bar_Type supplies shapes and colours in place
                            // of the base style, but useRGB always comes from the base style.
                            if (styleEx != null)
                            {
                                this.Metrics.ShapeStart[mView] = styleEx.Start_Shape > 0 ? 1 : 0;
                                this.Metrics.ShapeMiddle[mView] = styleEx.Middle_Shape > 0 ? 1 : 0;
                                this.Metrics.ShapeFinish[mView] = styleEx.End_Shape > 0 ? 1 : 0;

                                // The colour is chosen by priority: the middle shape's colour
                                // first, then the end's, then the start's, and black when the bar
                                // has none of the three.
                                if (this.Metrics.ShapeMiddle[mView] > 0)
                                {
                                    LinkColor[mView] = MPPColors.GetColor(styleEx.Middle_Color, useRGB);
                                }
                                else if (this.Metrics.ShapeFinish[mView] > 0)
                                {
                                    LinkColor[mView] = MPPColors.GetColor(styleEx.End_Color, useRGB);
                                }
                                else if (this.Metrics.ShapeStart[mView] > 0)
                                {
                                    LinkColor[mView] = MPPColors.GetColor(styleEx.Start_Color, useRGB);
                                }
                                else
                                {
                                    LinkColor[mView] = MPPColor.Black;
                                }
                            }
                            else
                            {
                                this.Metrics.ShapeStart[mView] = mLoop.Start_Shape > 0 ? 1 : 0;
                                this.Metrics.ShapeMiddle[mView] = mLoop.Middle_Shape > 0 ? 1 : 0;
                                this.Metrics.ShapeFinish[mView] = mLoop.End_Shape > 0 ? 1 : 0;

                                if (this.Metrics.ShapeMiddle[mView] > 0)
                                {
                                    LinkColor[mView] = MPPColors.GetColor(mLoop.Middle_Color, useRGB);
                                }
                                else if (this.Metrics.ShapeFinish[mView] > 0)
                                {
                                    LinkColor[mView] = MPPColors.GetColor(mLoop.End_Color, useRGB);
                                }
                                else if (this.Metrics.ShapeStart[mView] > 0)
                                {
                                    LinkColor[mView] = MPPColors.GetColor(mLoop.Start_Color, useRGB);
                                }
                                else
                                {
                                    LinkColor[mView] = MPPColor.Black;
                                }
                            }
                            // Every branch above assigns LinkColor, so this test is always true
                            // and the row is recorded for each style that gets this far.
                            if (LinkColor.ContainsKey(mView))
                            {
                                LinkRow.Add(mView, mLoop.Style_Row);
                            }
                        }
                    }
                    catch (System.Exception e) { throw new System.Exception("Link Color: " + e.Message); }

                }
            }
        }
        /// <summary>
        /// Produces text such as "[ID: 5; UniqueID: 12; Name: Design", from the ID, UniqueID and
        /// Name only.
        /// </summary>
        public override string ToString()
        {
            StringBuilder ret = new StringBuilder();
            ret.Append("[ID: "); ret.Append(ID);
            ret.Append("; UniqueID: "); ret.Append(UniqueID);
            ret.Append("; Name: "); ret.Append(Name);
            return ret.ToString();
        }
        /// <summary>
        /// Builds m_ComputedWBS from the current child count. A top-level task gets the file's
        /// ChildTaskCount + 1 followed by ".0", so a file with 3 children gives "4.0". Any other
        /// task gets its parent's WBS, with the last ".0" cut, plus "." and the parent's
        /// ChildTaskCount + 1. So a parent "4.0" with 2 children gives "4.3".
        /// </summary>
        internal void generateWBS(Task parent)
        {
            string thisWBS;
            if (parent == null)
            {
                thisWBS = Convert.ToString(this.ParentFile.ChildTaskCount + 1) + ".0";
            }
            else
            {
                thisWBS = parent.WBS;

                // cut-off the rightmost '.0' from parent WBS before appending our own
                int sep = thisWBS.LastIndexOf(".0");
                // Without a ".0" in the parent's WBS, the whole parent WBS is kept and the new
                // number is appended to it.
                if (sep != -1)
                {
                    thisWBS = thisWBS.Substring(0, sep);
                }

                thisWBS = thisWBS + "." + (parent.ChildTaskCount + 1);
            }
            this.m_ComputedWBS = thisWBS;
        }
        /// <summary>
        /// Sets OutlineNumber from this task's position. A top-level task with OutlineLevel 0 gets
        /// "0". Other parentless tasks count the non-null tasks at the same outline level that come
        /// before this one in AllTasks, across the whole file. A child counts every non-null child
        /// of its parent and adds one for itself. m_ComputedWBS takes the outline number only if
        /// generateWBS has not already filled it.
        /// </summary>
        internal void generateOutlineNumber(MPPFile file, Task parent)
        {
            string thisOutlineNumber;
            if (parent == null)
            {
                thisOutlineNumber = OutlineLevel.ToString();
                if (OutlineLevel > 0)
                {
                    Task t;
                    int position = 0;
                    for (int i = 0; i < file.AllTasks.Count; i++)
                    {
                        t = (Task)file.AllTasks[i];
                        if (t.OutlineLevel == this.OutlineLevel)
                        {
                            if (t.UniqueID == this.UniqueID)
                            {
                                // Tasks are matched by UniqueID, so if no entry carries this
                                // UniqueID, every non-null task at this level is counted.
                                break; // we found ourself
                            }
                            if (!t.IsNull)
                            {
                                position++;
                            }
                        }
                    }
                    // For example, two earlier non-null tasks at the same level give position 3
                    // and outline number "3".
                    position++; // add one for ourself
                    thisOutlineNumber = position.ToString();
                }
            }
            else
            {
                int position = 0;
                for (int i = 0; i < parent.ChildTasks.Count; i++)
                {
                    if (!(parent.ChildTasks[i]).IsNull)
                    {
                        position++;
                    }
                }
                ++position; // for ourself

                // Children of the "0" task get a bare position such as "2", and all other children
                // get the parent's number plus a suffix, such as "1.3.2".
                if (parent.OutlineNumber == "0") { thisOutlineNumber = position.ToString(); } else { thisOutlineNumber = parent.OutlineNumber + "." + position.ToString(); }
            }
            this.OutlineNumber = thisOutlineNumber;
            if (string.IsNullOrEmpty(m_ComputedWBS))
            {
                this.m_ComputedWBS = thisOutlineNumber;
            }
        }
        /// <summary>
        /// Returns the runtime type of the task's value for the field id, as read by
        /// MPPFields.GetTaskPropertyValue. When that value is null, the result is typeof(object),
        /// so a field that is only empty cannot be told apart by its type.
        /// </summary>
        public Type GetTaskFieldType(int fieldid)
        {
            object value = MPPFields.GetTaskPropertyValue(fieldid, this);

            var type = typeof(object);
            if (value != null)
            {
                type = value.GetType();
            }
            return type;
        }
    }
    #endregion

}
