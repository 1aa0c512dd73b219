/*
 * Computes earned-value figures and cumulative work totals for a project task, and writes the
 * task's fixed data and metadata records into the project file's document entries. The public
 * getters roll figures up the task tree by recursing through ChildTasks. The private lowercase
 * helpers measure elapsed fractions of scheduled or baseline spans on the project calendar, capped
 * at one, and scale costs by them. SetEV evaluates those helpers at the project status date, or
 * tomorrow when none is set, and stores the results in cached fields that InvalidateEvFields
 * clears. The static constructor registers delegates that dispatch timephased fields to these
 * methods. SetData runs the record writers in a fixed order, each cloning a template record from
 * ParentFile.Items, filling it and handing it to SetDocumentEntry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.Mpp
{
    public partial class Task : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        /// <summary>
        /// Counts tasks still unfinished against baseline at the given day. A task without children
        /// yields 1 if the day is before its baseline finish day, else 0. Otherwise every task from
        /// GetAllChildren is counted, and those whose baseline finish day is on or before the day
        /// are subtracted, so 5 children with 2 finishing by the day gives 3.
        /// </summary>
        public int GetBaselineRemainingTasks(DateTime date)
        {
            // Dropping the time part makes every comparison below day-granular, so a baseline
            // finish late on the same day counts as finished.
            date = date.Date;

            if (ChildTasks.Count == 0)
            {
                if (date < BaselineFinish.Date.Date)
                {
                    return 1;
                }
                return 0;
            }

            var tasks   = GetAllChildren();
            var retValue = tasks.Count;

            foreach (var subTask in tasks)
            {
                if (subTask.BaselineFinish.Date.Date <= date)
                {
                    retValue--;
                }
            }

            return retValue;
        }

        /// <summary>
        /// Sums work hours in the interval for this task and, recursively, its children. An
        /// unassigned task uses its own timephased duration. Otherwise each assignment that points
        /// back to this task and has a resource contributes its interval duration scaled by peak
        /// units, counted only for work resources, so 8 hours at peak units 0.5 adds 4.
        /// </summary>
        public float GetCumulativeWork(DateTime start, DateTime finish)
        {
            if (Unassigned)
            {
                var retValue = (float)TPDList.GetDurationForInterval(start, finish, true).getDuration(MPPTimeUnit.HOURS);
                foreach (var subTask in ChildTasks)
                {
                    retValue += subTask.GetCumulativeWork(start, finish);
                }
                return retValue;
            }
            else
            {
                float retValue = 0;

                foreach (var resourceAssignment in ResourceAssignments)
                {
                    // Assignments whose Task is another task, or whose Resource is null, are
                    // skipped, which also guards the Resource.Type access below.
                    if (resourceAssignment?.Task != null && resourceAssignment.Task == this && resourceAssignment.Resource != null)
                    {
                        var duration = resourceAssignment.TPDList.GetDurationForInterval(start, finish, true);
                        // Scaling changes the duration returned for this call before it is
                        // converted to hours; a non-work resource is scaled too but then left out
                        // by the type check.
                        duration.Duration *= (double)resourceAssignment.AssignmentPeakUnits;
                        if (resourceAssignment.Resource.Type.ResourceType == MPPResourceTypeEnum.WORK)
                        {
                            retValue += (float)duration.getDuration(MPPTimeUnit.HOURS);
                        }
                    }
                }

                foreach (var subTask in ChildTasks)
                {
                    retValue += subTask.GetCumulativeWork(start, finish);
                }

                return retValue;
            }
        }

        /// <summary>
        /// Converts the task's Work to hours and subtracts the cumulative work counted up to
        /// finish; with 40 hours of work and 15 counted, the result is 25.
        /// </summary>
        public float GetRemainingCumulativeWork(DateTime start, DateTime finish)
        {
            var work = new MPPWork(ParentFile, Work);
            work.ChangeUnits(TimeUnitsEnum.HOURS);

            return (float)work.Work - GetCumulativeWork(Start, finish);
        }

        /// <summary>
        /// Works like GetCumulativeWork but uses actual timephased durations and no peak-unit
        /// scaling. An unassigned summary returns only its children's sum and an unassigned leaf
        /// only its own actual hours. An assigned task adds the actual hours of its work-resource
        /// assignments and, if it is a summary, its children's totals.
        /// </summary>
        public float GetCumulativeActualWork(DateTime start, DateTime finish)
        {
            if (Unassigned)
            {
                if (Summary)
                {
                    return ChildTasks.Select(subTask =>
                            subTask.GetCumulativeActualWork(start, finish))
                                                                        .Sum();
                }
                else
                {
                   return (float)TPDList.GetActualDurationForInterval(start, finish, true).getDuration(MPPTimeUnit.HOURS);
                }
            }

            float retValue = 0;

            foreach (var resourceAssignment in ResourceAssignments)
            {
                if (resourceAssignment?.Task != null && resourceAssignment.Task == this && resourceAssignment.Resource != null)
                {
                    var duration = resourceAssignment.TPDList.GetActualDurationForInterval(start, finish, true);
                    if (resourceAssignment.Resource.Type.ResourceType == MPPResourceTypeEnum.WORK)
                    {
                        retValue += (float)duration.getDuration(MPPTimeUnit.HOURS);
                    }
                }
            }
            if (Summary)
            {
                retValue += ChildTasks.Select(subTask =>
                                                    subTask.GetCumulativeActualWork(start, finish))
                                                                                                .Sum();
            }

            return retValue;
        }

        /// <summary>
        /// Task work in hours less actual work in the interval; for example 40 hours of work with
        /// 12 actual gives 28.
        /// </summary>
        public float GetRemainingCumulativeActualWork(DateTime start, DateTime finish)
        {
            var work = new MPPWork(ParentFile, Work);
            work.ChangeUnits(TimeUnitsEnum.HOURS);
            return (float)work.Work - GetCumulativeActualWork(start, finish);
        }

        /// <summary>
        /// Spreads baseline work evenly over baseline working time. Summaries sum their children; a
        /// leaf missing any of baseline start, finish, duration or work yields 0. The interval is
        /// clipped to the baseline span, then working hours from the GetCalendar calendar are
        /// multiplied by baseline work per baseline hour. With 80 hours of work over a 40-hour
        /// baseline that rate is 2, so 8 clipped working hours give 16.
        /// </summary>
        public float GetBaselineCumulativeWork(DateTime start, DateTime finish)
        {
            if (Summary)
            {
                return ChildTasks.Select(subTask =>
                                        subTask.GetBaselineCumulativeWork(start, finish))
                                                                                        .Sum();
            }
            if (!hasBaselineStart || !hasBaselineFinish || !hasBaselineDuration || !hasBaselineWork)
            {
                return 0.0f;
            }
            if (start < BaselineStart)
            {
                start = BaselineStart;
            }
            if (finish > BaselineFinish)
            {
                finish = BaselineFinish;
            }
            // Also catches intervals lying wholly outside the baseline span, since clipping can
            // then leave start at or after finish.
            if (start >= finish)
            {
                return 0.0f;
            }
            var calendar = GetCalendar(false, false);
            var baselineWork = new MPPWork(ParentFile, BaselineWork);
            baselineWork.ChangeUnits(TimeUnitsEnum.HOURS);
            var baselineDuration = new MPPDuration(ParentFile, BaselineDuration);
            baselineDuration.ChangeUnits(TimeUnitsEnum.HOURS);
            float workingHours = (float)calendar.getDurationInMinutes(start, finish).getDuration(MPPTimeUnit.HOURS);
            // Both values were converted to hours above, so this ratio is hours of work per
            // baseline working hour.
            float workPerHour = (float)(baselineWork.Work / baselineDuration.Duration);
            return workingHours * workPerHour;
        }

        public float GetBaselineRemainingCumulativeWork(DateTime start, DateTime finish)
        {
            // Baseline work in hours, read from BaselineWork.MppValue, minus the baseline work
            // spread into the interval.
            return (float)MPPDuration.ToUnits(BaselineWork.MppValue, TimeUnitsEnum.HOURS) - GetBaselineCumulativeWork(start, finish);
        }

        /// <summary>
        /// Maps an earned-value field to its figure for toDate. CV and SV are differences of the
        /// underlying costs, and SPI and CPI are ratios that fall back to 0 when the divisor is 0.
        /// So BCWP 400 over BCWS 500 gives SPI 0.8, while BCWS 0 gives 0. Any field not handled in
        /// the switch returns 0.
        /// </summary>
        public float GetTimephasedField(TaskTimephasedFields field, DateTime fromDate, DateTime toDate)
        {
            float retValue = 0;

            switch (field)
            {
                case TaskTimephasedFields.ACWP:
                {
                    retValue = (float)GetACWP(toDate);
                    break;
                }

                case TaskTimephasedFields.BCWP:
                {
                    retValue = (float)GetBCWP(toDate);
                    break;
                }

                case TaskTimephasedFields.BCWS:
                {
                    retValue = (float)GetBCWS(toDate);
                    break;
                }

                case TaskTimephasedFields.CV:
                {
                    retValue = (float)(GetBCWP(toDate) - GetACWP(toDate));
                    break;
                }

                case TaskTimephasedFields.SV:
                {
                    retValue = (float)(GetBCWP(toDate) - GetBCWS(toDate));
                    break;
                }

                case TaskTimephasedFields.SPI:
                {
                    retValue = (float)GetBCWS(toDate);
                    // The zero check reuses retValue, so a zero BCWS is returned as is instead of
                    // being divided by.
                    retValue = retValue != 0 ? (float)GetBCWP(toDate) / retValue : retValue;
                    break;
                }

                case TaskTimephasedFields.CPI:
                {
                    retValue = (float)GetACWP(toDate);
                    retValue = retValue != 0 ? (float)GetBCWP(toDate) / retValue : retValue;
                    break;
                }
            }

            return retValue;
        }

        /// <summary>
        /// Summaries add their fixed cost, the ACWP of their own assignments and, recursively, each
        /// child's total. Leaves defer to getACWP, which prorates fixed cost by status percent.
        /// </summary>
        private decimal GetACWP(DateTime date)
        {
            if (Summary)
            {
                return  m_FixedCost.Cost +
                        m_assignments.Select(ra => ((ResourceAssignment)ra).getACWP(date)).Sum() +
                        ChildTasks.Select(subTask => subTask.GetACWP(date)).Sum();
            }
            else
            {
                return getACWP(date);
            }
        }

        /// <summary>
        /// Summaries sum children recursively down to the leaves, where baseline cost is scaled by
        /// the earned status percent.
        /// </summary>
        private decimal GetBCWP(DateTime date)
        {
            if (Summary)
            {
                return ChildTasks.Select(subTask => subTask.GetBCWP(date)).Sum();
            }
            else
            {
                return getBCWP(date);
            }
        }

        /// <summary>
        /// Summaries sum children recursively; leaves use getBCWS_S, which measures baseline
        /// progress up to the given date rather than to the status date.
        /// </summary>
        private decimal GetBCWS(DateTime date)
        {
            if (Summary)
            {
                return ChildTasks.Select(subTask => subTask.GetBCWS(date)).Sum();
            }
            else
            {
                return getBCWS_S(date);
            }
        }

        /// <summary>
        /// A one-level roll-up used by SetEV. Children go through the lowercase getACWP, so a
        /// summary child contributes what its ACWP property holds rather than a fresh recursive
        /// total.
        /// </summary>
        private decimal getSummaryACWP(DateTime date)
        {
            return  m_FixedCost.Cost +
                    m_assignments.Select(ra => ((ResourceAssignment)ra).getACWP(date)).Sum() +
                    ChildTasks.Select(subTask => subTask.getACWP(date)).Sum();
        }

        /// <summary>
        /// As in getSummaryACWP, a summary child contributes its BCWP property value and a leaf its
        /// earned baseline cost.
        /// </summary>
        private decimal getSummaryBCWP(DateTime date)
        {
            return ChildTasks.Select(subTask => subTask.getBCWP(date)).Sum();
        }

        /// <summary>
        /// Children contribute getBCWS_S, so a summary child gives its BCWS_S property value and a
        /// leaf its baseline progress cost at the date.
        /// </summary>
        private decimal getSummaryBCWS(DateTime date)
        {
            return ChildTasks.Select(subTask => subTask.getBCWS_S(date)).Sum();
        }

        /// <summary>
        /// For a leaf, this is the ACWP of all assignments plus fixed cost earned in proportion to
        /// status percent; for example, fixed cost 1000 at 40 percent status adds 400.
        /// </summary>
        private decimal getACWP(DateTime date)
        {
            if (Summary)
            {
                return ACWP == null ? (decimal)0.0 : ACWP.Cost;
            }
            else
            {
                decimal cost = m_assignments.Select(ra => ((ResourceAssignment)ra).getACWP(date)).Sum();

                if (m_FixedCost != null)
                {
                    cost += m_FixedCost.Cost * getStatusPercent(date);
                }

                return cost;
            }
        }

        /// <summary>
        /// Picks the earned fraction by earned-value method. The physical percent complete method
        /// uses that percent divided by 100, or 0 when unset. Every other case, including a null
        /// evm, uses the schedule-based status percent.
        /// </summary>
        private decimal getStatusPercent(DateTime date, MPPEarnedValueMethod evm)
        {
            return  (evm?.EarnedValueMethod != MPPEarnedValueMethodEnum.PHYSICAL_PERCENT_COMPLETE ?
                        getStatusPercent(date) :
                        m_PhysicalPercentComplete == null ?(decimal)0.0 : m_PhysicalPercentComplete.Percent / (decimal)100.0);
        }

        /// <summary>
        /// Status percent based on the task's percent complete field.
        /// </summary>
        private decimal getStatusPercent(DateTime date)
        {
            return getStatusPercent(date, m_PercentComplete);
        }

        /// <summary>
        /// Fraction of the task earned by date: the lesser of elapsed schedule and percent
        /// complete. Dates after the status date give 0. Elapsed schedule is project-calendar hours
        /// from start to date over hours from start to finish, capped at 1. With 40 scheduled
        /// hours, 16 elapsed and 50 percent complete, min(0.4, 0.5) gives 0.4.
        /// </summary>
        private decimal getStatusPercent(DateTime date, MPPPercent percent)
        {
            var retValue = (decimal)0.0;

            // DateTime.MinValue marks a missing status date; tomorrow then serves as the status
            // date, so dates through today still count.
            var statusDate = m_parentfile.ProjectHeader.StatusDate == DateTime.MinValue ? DateTime.Today.AddDays(1) : m_parentfile.ProjectHeader.StatusDate;

            if (date > statusDate)
            {
                return retValue;
            }

            var calendar = m_parentfile.GetProjectCalendar();
            var percentWorkComplete = (decimal)0.0;
            var percentCompleteFraction = percent == null ? 0 : percent.Percent / (decimal)100.0;

            if (date > m_Start)
            {
                var hoursToDate = (decimal)calendar.getTimeSpan(m_Start, date).TotalHours;
                var duration = (decimal)calendar.getTimeSpan(m_Start, m_Finish).TotalHours;

                if (duration > (decimal)0.0)
                {
                    percentWorkComplete = hoursToDate / duration;
                    if (percentWorkComplete > decimal.One)
                    {
                        percentWorkComplete = decimal.One;
                    }
                }
                else if (hoursToDate > (decimal)0.0)
                {
                    // A zero-length schedule that the date has already passed counts as fully
                    // elapsed.
                    percentWorkComplete = decimal.One;
                }
            }
            else if (date == m_Finish)
            {
                // A date at or before start counts as complete only when it equals finish, as with
                // a task whose start and finish coincide.
                percentWorkComplete = decimal.One;
            }

            // Taking the minimum keeps the earned fraction from running ahead of either reported
            // progress or elapsed schedule.
            retValue = Math.Min(percentWorkComplete, percentCompleteFraction);

            return retValue;
        }

        /// <summary>
        /// Summaries read their stored BCWP. Leaves earn baseline cost by status percent under the
        /// task's earned-value method, so baseline cost 2000 at 0.25 earns 500.
        /// </summary>
        private decimal getBCWP(DateTime date)
        {
            if (Summary)
            {
                return BCWP == null ? 0 : BCWP.Cost;
            }
            else
            {
                return m_BaselineCost.Cost * getStatusPercent(date, m_EarnedValueMethod);
            }
        }

        /// <summary>
        /// Planned value at the status date: baseline cost times the elapsed share of the baseline
        /// span on the project calendar, capped at 1. Tasks lacking a baseline start or finish give
        /// 0. For example, 10 of 40 baseline hours elapsed at the status date, with baseline cost
        /// 800, gives 200.
        /// </summary>
        private decimal getBCWS(DateTime date)
        {
            var retValue = (decimal)0.0;

            if (!hasBaselineStart || !hasBaselineFinish)
            {
                return retValue;
            }

            var calendar = m_parentfile.GetProjectCalendar();
            var statusDate = m_parentfile.ProjectHeader.StatusDate == DateTime.MinValue ? DateTime.Today.AddDays(1) : m_parentfile.ProjectHeader.StatusDate;

            var percentageWorkComplete = (decimal)0.0;

            if (statusDate > m_BaselineStart)
            {
                var hoursToStatus = (decimal)calendar.getTimeSpan(m_BaselineStart, statusDate).TotalHours;
                var durationInHours = (decimal)calendar.getTimeSpan(m_BaselineStart, m_BaselineFinish).TotalHours;

                if (durationInHours > (decimal)0.0)
                {
                    percentageWorkComplete = hoursToStatus / durationInHours;
                    if (percentageWorkComplete > (decimal)1.0)
                    {
                        percentageWorkComplete = (decimal)1.0;
                    }
                }
                else if (hoursToStatus > (decimal)0.0)
                {
                    // A zero-length baseline span that the status date has passed counts as fully
                    // elapsed.
                    percentageWorkComplete = 1.0m;
                }
            }

            retValue = m_BaselineCost.Cost * percentageWorkComplete;

            return retValue;
        }

        /// <summary>
        /// Planned value at date against baseline. Null tasks give 0 and summaries return their
        /// stored BCWS_S, and a MinValue date means the status date. Dates past the status date, or
        /// a missing baseline start or finish, give 0. Otherwise the result is the elapsed baseline
        /// share times baseline cost, as in getBCWS, with milestones measured differently below.
        /// </summary>
        private decimal getBCWS_S(DateTime date)
        {
            if (IsNull)
            {
                return 0.0m;
            }

            if (Summary)
            {
                return BCWS_S == null ? 0 : BCWS_S.Cost;
            }

            var retValue = (decimal)0.0;

            var statusDate = m_parentfile.ProjectHeader.StatusDate == DateTime.MinValue ? DateTime.Today.AddDays(1) : m_parentfile.ProjectHeader.StatusDate;
            if (date == DateTime.MinValue)
            {
                date = statusDate;
            }

            if (!hasBaselineStart || !hasBaselineFinish || date > statusDate)
            {
                return retValue;
            }
            var calendar = m_parentfile.GetProjectCalendar();
            var percentWorkComplete = (decimal)0.0;

            if (date > m_BaselineStart)
            {
                var hoursToDate = (decimal)calendar.getTimeSpan(m_BaselineStart, date).TotalHours;
                var durationInHours = (decimal)calendar.getTimeSpan(m_BaselineStart, m_BaselineFinish).TotalHours;

                if (durationInHours > (decimal)0.0)
                {
                    percentWorkComplete = hoursToDate / durationInHours;
                    if (percentWorkComplete > decimal.One)
                    {
                        percentWorkComplete = decimal.One;
                    }
                }
                else if (hoursToDate > decimal.Zero)
                {
                    percentWorkComplete = decimal.One;
                }
            }
            // For a milestone whose parent has a baseline start, progress is measured in calendar
            // minutes. It runs from the latest baseline finish day among the parent's children
            // that falls after the parent's baseline start day and before the milestone's baseline
            // start day, up to the milestone's baseline finish.
            if (m_parent.hasBaselineStart)
            {
                if (m_Milestone.Bool)
                {
                    var previousWorkingFinish = m_parent.BaselineStart.Date;
                    
                    foreach (Task task in m_parent.ChildTasks)
                    {
                        if (task.hasBaselineFinish && task.BaselineFinish.Date > previousWorkingFinish && task.BaselineFinish.Date < m_BaselineStart.Date)
                        {
                            previousWorkingFinish = task.BaselineFinish.Date;
                        }
                    }

                    if (date > previousWorkingFinish)
                    {
                        // One minute is taken off the elapsed span; with 481 elapsed minutes of a
                        // 960-minute span this gives 480/960, or 0.5.
                        var duration = (decimal)calendar.getTimeSpan(previousWorkingFinish, date).TotalMinutes - 1;
                        var baselineduration = (decimal)calendar.getTimeSpan(previousWorkingFinish, m_BaselineFinish).TotalMinutes;

                        if (baselineduration > (decimal)0.0)
                        {
                            percentWorkComplete = duration / baselineduration;
                            if (percentWorkComplete > (decimal)1.0)
                            {
                                percentWorkComplete = 1.0m;
                            }
                        }
                        else
                        {
                            // A span of zero or negative length counts as fully elapsed once the
                            // date passes the previous finish.
                            percentWorkComplete = (decimal)1.0;
                        }
                    }
                }
            }

            retValue = m_BaselineCost.Cost * percentWorkComplete;

            return retValue;
        }

        /// <summary>
        /// Clears every cached earned-value result; SetEV fills them again.
        /// </summary>
        internal void InvalidateEvFields()
        {
            m_ACWP = null;
            m_BCWP = null;
            m_BCWS = null;
            m_BCWS_S = null;
            m_SV = null;
            m_SVPercent = null;
            m_CV = null;
            m_CVPercent = null;
            m_CPI = null;
            m_SPI = null;
            m_TCPI = null;
            m_EAC = null;
            m_VAC = null;
        }

        /// <summary>
        /// Computes and caches earned-value figures at the status date. Summaries roll up their
        /// children through the getSummary helpers and reuse BCWS for BCWS_S; leaves compute BCWS
        /// at the status date and BCWS_S through getBCWS_S. With BAC 1000, ACWP 500, BCWP 400 and
        /// BCWS 500, the results are SPI 0.8, CPI 0.8, TCPI 600/500 = 1.2, CV -100, CV% -25, SV
        /// -100, SV% -20, EAC 500 + 600/0.8 = 1250 and VAC -250.
        /// </summary>
        internal void SetEV()
        {
            var statusDate = m_parentfile.ProjectHeader.StatusDate == DateTime.MinValue ? DateTime.Today.AddDays(1) : m_parentfile.ProjectHeader.StatusDate;

            var acwp = Summary ? getSummaryACWP(statusDate) : getACWP(statusDate);
            var bcwp = Summary ? getSummaryBCWP(statusDate) : getBCWP(statusDate);
            var bcws = Summary ? getSummaryBCWS(statusDate) : getBCWS(statusDate);
            var bcws_s = Summary ? bcws : getBCWS_S(statusDate);

            var bac = BaselineCost == null ? 0 : BaselineCost.Cost;
            var eac = Cost == null ? 0 : Cost.Cost;

            var spi = bcws == 0 ? (decimal)0.0 : bcwp / bcws;
            var cpi = acwp == 0 ? (decimal)0.0 : bcwp / acwp;
            // When BAC equals ACWP the ratio is undefined, so TCPI is 0 if BAC is also 0 and 1
            // otherwise.
            var tcpi = (bac - acwp) == 0 ? (bac == (decimal)0.0 ? decimal.Zero : decimal.One) : (bac - bcwp) / (bac - acwp);
            var cv = bcwp - acwp;
            var cvPercent = bcwp == 0 ? 0 : cv / bcwp * 100;
            var sv = bcwp - bcws;
            var svPercent = bcws == 0 ? 0 : sv / bcws * 100;
            // A zero CPI keeps the task's Cost as the estimate at completion instead of dividing
            // by zero.
            var newEac = cpi == 0 ? eac : acwp + (bac - bcwp) / cpi;
            var vac = bac - newEac;

            m_ACWP = new MPPCost(m_parentfile, acwp);
            m_BCWP = new MPPCost(m_parentfile, bcwp);
            m_BCWS = new MPPCost(m_parentfile, bcws);
            m_BCWS_S = new MPPCost(m_parentfile, bcws_s);
            m_SV = new MPPCost(m_parentfile, sv);
            m_SVPercent = new MPPPercent(m_parentfile, svPercent);
            m_CV = new MPPCost(m_parentfile, cv);
            m_CVPercent = new MPPPercent(m_parentfile, cvPercent);
            m_CPI = new MPPNumber(m_parentfile, cpi);
            m_SPI = new MPPNumber(m_parentfile, spi);
            m_TCPI = new MPPNumber(m_parentfile, tcpi);
            m_EAC = new MPPCost(m_parentfile, newEac);
            m_VAC = new MPPCost(m_parentfile, vac);
        }

        /// <summary>
        /// Percentage of duration elapsed at date. Dates on or before the start day give 0, dates
        /// on or after the finish day give 100, and a zero duration gives 0. Otherwise the result
        /// is duration up to date over total duration times 100, so 4 days of a 10-day task gives
        /// 40.
        /// </summary>
        public double GetPercentCompleteAtDate(DateTime date)
        {
            var retValue = 0.0;

            var start = Start.Date;

            if (date <= start)
            {
                return retValue;
            }
            if (date >= Finish.Date)
            {
                return 100.0;
            }
            if (Duration.MppValue == 0.0)
            {
                return retValue;
            }

            // For a split task without fixed duration, if the working time from start to date
            // lands inside a split, date moves back to that split's fromStart offset from the
            // start day, so time inside the split adds nothing.
            if (hasSplit && !IsFixedDuration)
            {
                var calendar = GetCalendar(false, false);
                var duration = calendar.getTimeSpan(start, date);

                foreach (Split split in m_splits)
                {
                    if (duration >= split.fromStart && duration <= split.toFinish)
                    {
                        date = calendar.getDate(Start.Date, split.fromStart);
                        break;
                    }
                }
            }

            retValue = GetDurationTo(date).MppValue / Duration.MppValue * 100.0;

            return retValue;
        }


        /// <summary>
        /// Registers delegates that compute each timephased float field for a task and interval,
        /// and builds the sorted field-id list.
        /// </summary>
        static Task()
        {
            m_TimephasedFloatValues = new Dictionary<TaskTimephasedFields, GetTimephasedFloatValueDelegate>()
            {
                {
                    TaskTimephasedFields.RemainingCumulativeWork,
                    (task, start, finish) => {
                        return task.GetRemainingCumulativeWork(start, finish);
                    }
                },
                {
                    TaskTimephasedFields.RemainingCumulativeActualWork,
                    (task, start, finish) => {
                        return task.GetRemainingCumulativeActualWork(start, finish);
                    }
                },
                {
                    TaskTimephasedFields.BaselineRemainingCumulativeWork,
                    (task, start, finish) => {
                        return task.GetBaselineRemainingCumulativeWork(start, finish);
                    }
                },
                {
                    TaskTimephasedFields.RemainingTasks,
                    (task, start, finish) => {
                        // The remaining-task entries ignore the interval and count as of the
                        // task's own finish, or its baseline finish for the baseline variant.
                        return task.GetRemainingTasks(task.Finish);
                    }
                },
                {
                    TaskTimephasedFields.RemainingActualTasks,
                    (task, start, finish) => {
                        return task.GetActualRemainingTasks(task.Finish);
                    }
                },
                {
                    TaskTimephasedFields.BaselineRemainingTasks,
                    (task, start, finish) => {
                        return task.GetBaselineRemainingTasks(task.BaselineFinish);
                    }
                },
                {
                    TaskTimephasedFields.ACWP,
                    (task, start, finish) => {
                        // The earned-value entries route through GetTimephasedField with the
                        // matching field.
                        return task.GetTimephasedField(TaskTimephasedFields.ACWP, start, finish);
                    }
                },
                {
                    TaskTimephasedFields.BCWP,
                    (task, start, finish) => {
                        return task.GetTimephasedField(TaskTimephasedFields.BCWP, start, finish);
                    }
                },
                {
                    TaskTimephasedFields.BCWS,
                    (task, start, finish) => {
                        return task.GetTimephasedField(TaskTimephasedFields.BCWS, start, finish);
                    }
                },
                {
                    TaskTimephasedFields.CV,
                    (task, start, finish) => {
                        return task.GetTimephasedField(TaskTimephasedFields.CV, start, finish);
                    }
                },
                {
                    TaskTimephasedFields.SV,
                    (task, start, finish) => {
                        return task.GetTimephasedField(TaskTimephasedFields.SV, start, finish);
                    }
                },
                {
                    TaskTimephasedFields.SPI,
                    (task, start, finish) => {
                        return task.GetTimephasedField(TaskTimephasedFields.SPI, start, finish);
                    }
                },
                {
                    TaskTimephasedFields.CPI,
                    (task, start, finish) => {
                        return task.GetTimephasedField(TaskTimephasedFields.CPI, start, finish);
                    }
                }
            };
            // Entries need not be listed in order, since the Sort call at the end of this
            // constructor arranges them ascending.
            varFields = new List<int>
            {
                14,
                TASK_HYPERLINK,
                TASK_RTF_NOTES,
                TASK_RECURRING,
                TASK_SUBPROJECT,
                TASK_SUBPROJECT_START,
                TASK_SUBPROJECT_FINISH,
                TASK_SUBPROJECT_ID,
                1287,
                1285,
                1286,
                112,
                1119,
                1122,
                6,
                27,
                179,
                44,
                43,
                1,
                174,
                173,
                350,
                16,
                51,
                87,
                103,
                183,
                52,
                53,
                265,
                106,
                417,
                54,
                88,
                104,
                184,
                55,
                56,
                266,
                107,
                419,
                57,
                89,
                105,
                185,
                58,
                59,
                267,
                108,
                421,
                60,
                90,
                275,
                337,
                61,
                62,
                268,
                258,
                423,
                63,
                91,
                276,
                338,
                64,
                65,
                269,
                259,
                425,
                66,
                302,
                277,
                339,
                282,
                283,
                270,
                260,
                427,
                67,
                303,
                278,
                340,
                284,
                285,
                271,
                261,
                429,
                68,
                304,
                279,
                341,
                286,
                287,
                272,
                262,
                431,
                69,
                305,
                280,
                342,
                288,
                289,
                273,
                263,
                433,
                70,
                306,
                281,
                343,
                290,
                291,
                274,
                264,
                435,
                317,
                307,
                318,
                308,
                319,
                309,
                320,
                310,
                321,
                311,
                322,
                312,
                323,
                313,
                324,
                314,
                325,
                315,
                326,
                316,
                327,
                328,
                329,
                330,
                331,
                332,
                333,
                334,
                335,
                336,
                1421,
                1412,
                1414,
                1416,
                1413,
                1415,
                1417,
                1184,
                1183,
                484,
                1182,
                1181,
                1304,
                487,
                483,
                482,
                1303,
                489,
                489,
                1180,
                1302,
                485,
                1191,
                1190,
                495,
                1189,
                1188,
                1307,
                498,
                494,
                493,
                1306,
                500,
                500,
                1187,
                1305,
                496,
                1198,
                1197,
                506,
                1196,
                1195,
                1310,
                509,
                505,
                504,
                1309,
                511,
                511,
                1194,
                1308,
                507,
                1205,
                1204,
                517,
                1203,
                1202,
                1313,
                520,
                516,
                515,
                1312,
                522,
                522,
                1201,
                1311,
                518,
                1212,
                1211,
                528,
                1210,
                1209,
                1316,
                531,
                527,
                526,
                1315,
                533,
                533,
                1208,
                1314,
                529,
                1219,
                1218,
                546,
                1217,
                1216,
                1319,
                549,
                545,
                544,
                1318,
                551,
                551,
                1215,
                1317,
                547,
                1226,
                1225,
                557,
                1224,
                1223,
                1322,
                560,
                556,
                555,
                1321,
                562,
                562,
                1222,
                1320,
                558,
                1233,
                1232,
                568,
                1231,
                1230,
                1325,
                571,
                567,
                566,
                1324,
                573,
                573,
                1229,
                1323,
                569,
                1240,
                1239,
                579,
                1238,
                1237,
                1328,
                582,
                578,
                577,
                1327,
                584,
                584,
                1236,
                1326,
                580,
                1247,
                1246,
                590,
                1245,
                1244,
                1331,
                593,
                589,
                588,
                1330,
                595,
                595,
                1243,
                1329,
                591
            };
            varFields.Sort();
        }

        /// <summary>
        /// Writes the task's baseline timephased data, then FixedMeta, FixedData and the second
        /// meta and data pair, in that order.
        /// </summary>
        internal void SetData()
        {
            SetBaselineTPD();
            AddTaskFixedMeta();
            AddTaskFixedData();
            AddTaskFixed2Meta();
            AddTaskFixed2Data();
        }

        internal bool ParseDate(string date, out DateTime newDate, bool isFinishDate = false)
        {
            // Delegates to DateUtil.ParseDate with this task's parent file, passing isFinishDate
            // through unchanged.
            return ValdeTra.src.util.DateUtil.ParseDate(ParentFile, date, out newDate, isFinishDate);
        }

        /// <summary>
        /// Builds the task's FixedData record from a clone of the file's template, so the shared
        /// template array stays unchanged. It passes both the existing entry bytes and the new
        /// record to SetDocumentEntry.
        /// </summary>
        internal void AddTaskFixedData()
        {
            const string stEntryName    = "TBkndTask";
            const string stDocName      = "FixedData";
            const int    iRecordLength  = 48;

            byte[] data;
            byte[] newData;
            data    = ParentFile.GetDocumentEntry(1, stEntryName, stDocName);
            newData =(byte[])ParentFile.Items["Task_" + stDocName].Clone();

            // For the task with UniqueID 0, only the first 48-byte record of the existing entry is
            // kept; the entry must hold at least 48 bytes or BlockCopy throws.
            if (UniqueID == 0)
            {
                var newResult = new byte[iRecordLength];
                Buffer.BlockCopy(data, 0, newResult, 0, iRecordLength);
                data = newResult;
            }

            if (IsNull)
            {
                // A null task gets a fresh 16-byte record, sized for the three values
                // SetFixedFields writes for it.
                newData   = new byte[16];
            }

            SetFixedFields(newData);
            ParentFile.SetDocumentEntry(1, stEntryName, stDocName, data, newData);
        }

        /// <summary>
        /// Fills a fixed-data record in place. A null task gets its unique ID at byte 0, its ID at
        /// byte 4 and its ID plus one as a double at byte 8, which fills exactly 16 bytes. Any
        /// other task has each listed field written by SetFixedField in this order.
        /// </summary>
        internal void SetFixedFields(byte[] newData)
        {
            if (IsNull)
            {
                MPPUtility.setInt(newData,    0,  m_UniqueID);
                MPPUtility.setInt(newData,    4,  m_ID);
                MPPUtility.setDouble(newData, 8,  m_ID + 1);
                return;
            }

            SetFixedField(23, newData);
            SetFixedField(86, newData);
            SetFixedField(35, newData);
            SetFixedField(41, newData);
            SetFixedField(37, newData);
            SetFixedField(39, newData);
            SetFixedField(36, newData);
            SetFixedField(42, newData);
            SetFixedField(38, newData);
            SetFixedField(40, newData);
            SetFixedField(29, newData);
            SetFixedField(28, newData);
            SetFixedField(31, newData);
            SetFixedField(0, newData);
            SetFixedField(2, newData);
            SetFixedField(4, newData);
            SetFixedField(93, newData);
            SetFixedField(TASK_PARENT, newData);
            SetFixedField(85, newData);
            SetFixedField(128, newData);
            SetFixedField(402, newData);
            SetFixedField(22, newData);
            SetFixedField(17, newData);
            SetFixedField(18, newData);
            SetFixedField(8, newData);
            SetFixedField(5, newData);
            SetFixedField(7, newData);
            SetFixedField(10, newData);
            SetFixedField(32, newData);
            SetFixedField(33, newData);
            SetFixedField(100, newData);
            SetFixedField(99, newData);
            SetFixedField(437, newData);
            SetFixedField(25, newData);
            SetFixedField(20, newData);
        }


        /// <summary>
        /// Builds the task's FixedMeta record. The task with UniqueID 0 reuses the record already
        /// present in the entry; any other task advances the entry header and links its new record
        /// to the offset held before.
        /// </summary>
        internal void AddTaskFixedMeta()
        {
            const string stEntryName = "TBkndTask";
            const string stDocName = "FixedMeta";

            byte[] data = ParentFile.GetDocumentEntry(1, stEntryName, stDocName);
            byte[] newData = (byte[])ParentFile.Items["Task_" + stDocName].Clone();

            if (UniqueID == 0)
            {
                // Everything before the trailing template-sized record is treated as header. For a
                // 300-byte entry and a 202-byte template that is 98 bytes of header, and the last
                // 202 bytes overwrite the cloned template. An entry shorter than the template
                // makes the size negative and the copy throws.
                var iHeaderSize = data.Length - newData.Length;
                var newResult = new byte[iHeaderSize];

                Buffer.BlockCopy(data, 0, newResult, 0, iHeaderSize);
                Buffer.BlockCopy(data, iHeaderSize, newData, 0, newData.Length);
                data = newResult;

                if (hasBaselineAny)
                {
                    // These bits are set only when the task has some baseline, before
                    // SetBaselineFields writes the baseline values.
                    MPPUtility.setByte(newData, 2, 16);
                    MPPUtility.setFlag(newData, 18, 0x20);
                    MPPUtility.setFlag(newData, 20, 2);
                    MPPUtility.setFlag(newData, 20, 4);
                    MPPUtility.setFlag(newData, 27, 16);

                    SetBaselineFields(newData);
                }

                SetMetaCustomFields(newData);
                ParentFile.SetDocumentEntry(1, stEntryName, stDocName, data, newData);
                return;
            }

            // The integer at byte 12 is read before it is advanced, so the new record receives the
            // offset as it stood before this task was added.
            int iRecordOffset = MPPUtility.getInt(data, 12);

            MPPUtility.IntAdd(data, 8, 1);
            // The offset grows by 16 for a null task and 202 otherwise, and the integer at byte 8
            // rises by one; for example, offset 1000 becomes 1202 and the record stores 1000 at
            // byte 4.
            MPPUtility.IntAdd(data, 12, IsNull ? 16 : 202);

            MPPUtility.setInt(newData, 4, iRecordOffset);
            SetMetaFields(newData);
            ParentFile.SetDocumentEntry(1, stEntryName, stDocName, data, newData);
        }

        /// <summary>
        /// Sets and clears bits in a meta record according to task state, and the order matters
        /// because later steps can clear bits set earlier. For example, a manually scheduled task
        /// that is not unscheduled clears the byte 2 bit the summary step sets. A split clears the
        /// byte 17 bit set by the baseline or assignment steps.
        /// </summary>
        internal void SetMetaFields(byte[] newData)
        {
            if (IsNull)
            {
                // A null task gets only these bits and a zeroed 16-byte span from byte 8, then
                // returns before any other flag logic.
                MPPUtility.setFlag(newData, 0, 4);
                MPPUtility.removeFlag(newData, 2, 8);
                Array.Clear(newData, 8, 16);
                MPPUtility.setFlag(newData, 8, 8);
                return;
            }

            if (HasPageBreak)
            {
                MPPUtility.setFlag(newData, 14, 8);
            }

            if (hasBaselineAny)
            {
                MPPUtility.setFlag(newData, 17, 4);
                MPPUtility.setFlag(newData, 27, 0x10);

                SetBaselineFields(newData);
            }

            // Subprojects get their own flag set and custom fields and return early, so the
            // assignment, summary, recurring and later flags never apply to them.
            if (IsSubproject)
            {
                MPPUtility.setFlag(newData, 2, 4);
                MPPUtility.removeFlag(newData, 9, 0x40);
                MPPUtility.setFlag(newData, 10, 2);
                MPPUtility.setFlag(newData, 12, 4);
                MPPUtility.setFlag(newData, 12, 8);
                MPPUtility.setFlag(newData, 13, 4);
                MPPUtility.setFlag(newData, TASK_RTF_NOTES, 2);
                MPPUtility.setFlag(newData, 16, 16);
                MPPUtility.setFlag(newData, 18, 0x20);
                MPPUtility.setFlag(newData, 19, 0x40);
                MPPUtility.setFlag(newData, 19, 0x80);
                MPPUtility.setFlag(newData, 20, 1);
                MPPUtility.setFlag(newData, 26, 0x80);
                // This clears the byte 10 bit set a few lines above, so a subproject ends with it
                // unset.
                MPPUtility.removeFlag(newData, 10, 2);

                if (!string.IsNullOrEmpty(m_HyperlinkHref))
                {
                    MPPUtility.setFlag(newData, TASK_RTF_NOTES, 0x20);
                    MPPUtility.setFlag(newData, 44, 4);
                }

                SetMetaCustomFields(newData);
                return;
            }

            if (this.hasAssignment)
            {
                MPPUtility.setFlag(newData, 16, 0x90);
                MPPUtility.setFlag(newData, 17, 4);
            }

            // Summary and collapsed-parent handling exclude each other: the collapsed-parent clear
            // applies only to non-summary tasks.
            if (this.Summary.Bool)
            {
                MPPUtility.setFlag(newData, 18, 0x10);
                MPPUtility.setFlag(newData, 12, 8);
                MPPUtility.setFlag(newData, 26, 0x80);

                MPPUtility.setFlag(newData, 2, 1);
            }
            else if (this.HasACollapsedParent)
            {
                MPPUtility.removeFlag(newData, TASK_RTF_NOTES, 1);
            }

            if (Recurring)
            {
                MPPUtility.setFlag(newData, 18, 0x20);
                MPPUtility.setFlag(newData, 13, 2);
                MPPUtility.setFlag(newData, 14, 0x80);

                // A recurring task with RecurringTask set clears the byte 2 bit that the summary
                // step would have set.
                if (this.RecurringTask != null)
                {
                    MPPUtility.removeFlag(newData, 2, 1);
                    MPPUtility.setFlag(newData, 2, 4);
                    MPPUtility.setFlag(newData, 16, 0x10);
                    MPPUtility.setFlag(newData, 17, 1);
                    MPPUtility.setFlag(newData, 28, 8);
                    MPPUtility.setFlag(newData, 28, 0x10);
                }
                else
                {
                    MPPUtility.removeFlag(newData, 16, 2);
                    MPPUtility.removeFlag(newData, 16, 4);
                    MPPUtility.setFlag(newData, 17, 4);
                    MPPUtility.setFlag(newData, 28, 8);
                }
            }

            if (Collapsed)
            {
                MPPUtility.setFlag(newData, TASK_RTF_NOTES, 2);
            }

            if (Marked.Bool)
            {
                MPPUtility.setFlag(newData, 12, 2);
            }

            if (Milestone.Bool)
            {
                MPPUtility.setFlag(newData, 10, 2);
            }

            if (HideBar.Bool)
            {
                MPPUtility.setFlag(newData, 12, 0x80);
            }

            if (Rollup.Bool)
            {
                MPPUtility.setFlag(newData, 12, 4);
            }

            // Non-critical tasks clear this bit, while critical ones keep whatever the cloned
            // template holds.
            if (!Critical.Bool)
            {
                MPPUtility.removeFlag(newData, 9, 0x40);
            }

            if (IgnoreResourceCalendar.Bool)
            {
                MPPUtility.setFlag(newData, 17, 0x20);
            }

            if (HasCustomWBS)
            {
                MPPUtility.setFlag(newData, 20, 0x20);
            }

            // Custom fields are written before the contact, hyperlink and notes bits, so those
            // bits are set after SetMetaCustomFields returns.
            SetMetaCustomFields(newData);

            if (Contact != string.Empty)
            {
                MPPUtility.setFlag(newData, 20, 0x40);
            }

            if (!string.IsNullOrEmpty(m_HyperlinkHref))
            {
                MPPUtility.setFlag(newData, TASK_RTF_NOTES, 0x20);
                MPPUtility.setFlag(newData, 45, 0x20);
            }

            if (HasNotes) 
            {
                MPPUtility.setFlag(newData, 14, 0x10);
                MPPUtility.setFlag(newData, 44, 2);
            }

            // Among manually scheduled tasks, unscheduled ones clear the byte 9 bit and set byte 2
            // bit 2, and empty ones also set byte 2 bit 1 and clear the byte 17 bit. Scheduled
            // ones clear byte 2 bit 1, overriding the summary step.
            if (TaskMode.TaskMode == MPPTaskModeEnum.MANUALLY_SCHEDULED)
            {
                if (IsUnscheduled)
                {
                    MPPUtility.removeFlag(newData, 9, 0x40);
                    MPPUtility.setFlag(newData, 2, 2);

                    if (IsEmpty)
                    {
                        MPPUtility.setFlag(newData, 2, 1);
                        MPPUtility.removeFlag(newData, 17, 4);
                    }
                }
                else
                {
                    MPPUtility.removeFlag(newData, 2, 1);
                }
            }

            // This step runs last, so a split task always ends with the byte 17 bit clear,
            // whatever the baseline, assignment or scheduling steps set.
            if (hasSplit)
            {
                MPPUtility.removeFlag(newData, 17, 4);
                MPPUtility.setFlag(newData, 18, 0x20);
            }
        }
    }
}
