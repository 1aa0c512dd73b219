/*
 * Exercises Task.SetField on a new project: each test adds tasks with the TestProject helpers,
 * sets fields by id from text, and checks the dates, durations, constraints, progress, links and
 * outline that result. Expected dates are January 2027 day and hour, where the 4th is a Monday and
 * a working day runs from 08:00 to 17:00, as the checked values show. A false return means the
 * edit was refused, and several tests check that a refused edit leaves the task as it was.
 */
using System;
using System.Linq;
using ValdeTra.Mpp;
using Xunit;
using static ValdeTra.Tests.TestProject;

namespace ValdeTra.Tests
{
    public class EditingTests
    {
        [Fact]
        public void DurationStartAndFinish_MoveTheTask()
        {
            var file = NewProject();
            Task a = Add(file, "A", "3d");
            // For an automatic task, text that is no duration is refused, and the 3 days and the
            // Mon 4 to Wed 6 dates remain.
            Assert.False(a.SetField(29, "about a week"));
            Assert.Equal(3, Days(a.Duration));
            AssertDates(a, Jan(4, 8), Jan(6, 17));

            // 5 days from Mon 08:00 end on Fri 8 at 17:00.
            a.SetField(29, "5d");
            AssertDates(a, Jan(4, 8), Jan(8, 17));
            // A start is kept as a Start No Earlier Than constraint; 5 days from Wed end Tue.
            a.SetField(35, "2027-01-06");
            AssertDates(a, Jan(6, 8), Jan(12, 17));
            Assert.Equal(ConstraintTypeEnum.START_NO_EARLIER_THAN, a.ConstraintType.Type);
            // Mon to Tue of the next week is 7 days.
            Task b = Add(file, "B", "3d");
            // Setting the finish keeps the Mon start and stretches the duration instead.
            b.SetField(36, "2027-01-12");
            AssertDates(b, Jan(4, 8), Jan(12, 17));
            Assert.Equal(7, Days(b.Duration));
        }

        [Fact]
        public void ManualTask_KeepsDurationTextAndDropsConstraint()
        {
            var file = NewProject();
            Task a = Add(file, "A", "3d");
            a.SetField(35, "2027-01-05");

            // Switching to manual scheduling drops the Start No Earlier Than constraint that the
            // start edit made, but the Tue 5 to Thu 7 dates stay.
            a.SetField(1280, "Manually Scheduled");
            Assert.Equal(ConstraintTypeEnum.AS_SOON_AS_POSSIBLE, a.ConstraintType.Type);
            // A manual task accepts free text as its duration: the text is stored in
            // ManualDurationText, and the numeric duration keeps its 3 days.
            Assert.True(a.SetField(29, "about a week"));
            Assert.Equal("about a week", a.ManualDurationText);
            Assert.Equal(3, Days(a.Duration));
            AssertDates(a, Jan(5, 8), Jan(7, 17));
        }

        [Fact]
        public void ScheduledStartAndFinish_KeepTheTimeOfDay()
        {
            var file = NewProject();
            Task a = Add(file, "A", "3d");
            // The text has no time of day, so both the start and the constraint date take 08:00.
            a.SetField(1283, "2027-01-05");
            AssertDates(a, Jan(5, 8), Jan(7, 17));
            Assert.Equal(Jan(5, 8), a.ConstraintDate.Date);
            // Tue to Tue of the next week is 6 working days.
            a.SetField(1284, "2027-01-12");
            AssertDates(a, Jan(5, 8), Jan(12, 17));
            Assert.Equal(6, Days(a.Duration));
        }

        [Theory]
        [InlineData("Must Start On", "2027-01-07", 7, 8, 11, 17)]
        [InlineData("Must Finish On", "2027-01-12 17:00", 8, 8, 12, 17)]
        public void Constraints_PlaceA3DayTask(string type, string date, int startDay, int startHour, int finishDay, int finishHour)
        {
            var file = NewProject();
            Task a = Add(file, "A", "3d");
            // The date is set before the type so that the constraint has its date when it is
            // applied. Must Start On Thu 7 runs Thu, Fri and Mon to the 11th at 17:00, and Must
            // Finish On Tue 12 17:00 backs up through Mon 11 to Fri 8 08:00.
            a.SetField(18, date);
            a.SetField(17, type);
            AssertDates(a, Jan(startDay, startHour), Jan(finishDay, finishHour));

            // Returning to As Soon As Possible clears the constraint date to MinValue and puts the
            // task back at the project start, Mon 4.
            a.SetField(17, "As Soon As Possible");
            Assert.Equal(DateTime.MinValue, a.ConstraintDate.Date);
            AssertDates(a, Jan(4, 8), Jan(6, 17));
        }

        // Without its date a Must Finish On cannot be scheduled: the edit is undone.
        [Fact]
        public void MustFinishOnWithoutDate_IsRefused()
        {
            var file = NewProject();
            Task a = Add(file, "A", "3d");
            Assert.False(a.SetField(17, "Must Finish On"));
            // The refused type leaves both the constraint and the dates as they were.
            Assert.Equal(ConstraintTypeEnum.AS_SOON_AS_POSSIBLE, a.ConstraintType.Type);
            AssertDates(a, Jan(4, 8), Jan(6, 17));
        }

        [Fact]
        public void TaskSettings_FollowTheirRules()
        {
            var file = NewProject();
            Task s = Add(file, "S", "1d");
            Task x = Add(file, "X", "1d", s);

            // Subtask X takes Fixed Duration, but summary S does not take Fixed Work.
            x.SetField(128, "Fixed Duration");
            s.SetField(128, "Fixed Work");
            Assert.Equal(MPPTaskTypeEnum.FIXED_DURATION, x.Type.TaskType);
            Assert.NotEqual(MPPTaskTypeEnum.FIXED_WORK, s.Type.TaskType);

            // The name "standard" resolves to the project calendar; an unknown name leaves the
            // task with no calendar.
            x.SetField(402, "standard");
            Assert.Same(file.GetProjectCalendar(), x.TaskCalendar);
            x.SetField(402, "Nowhere");
            Assert.Null(x.TaskCalendar);

            // A number is taken as the priority; "high" changes nothing, so 700 stays.
            x.SetField(25, "700");
            x.SetField(25, "high");
            Assert.Equal(700, x.Priority);

            // Each of the four ids sets one of the flags checked below, and once Rollup is set, X
            // is listed in S's RollupTasks.
            foreach (int field in new[] { 24, 109, 399, 82 })
            {
                x.SetField(field, "true");
            }
            Assert.True(x.Milestone.Bool && x.HideBar.Bool && x.IgnoreResourceCalendar.Bool && x.Rollup.Bool);
            Assert.Contains(x, s.RollupTasks);
        }

        [Fact]
        public void LevelingDelayAndDeadline_TheDeadlineDoesNotMoveTheTask()
        {
            var file = NewProject();
            Task a = Add(file, "A", "3d");
            // A bare number is in elapsed days: 2 x 24 h after Mon 08:00.
            a.SetField(20, "2");
            AssertDates(a, Jan(6, 8), Jan(8, 17));
            // A negative delay is refused and leaves the dates as they were.
            Assert.False(a.SetField(20, "-1"));
            // The deadline is stored but leaves the Wed 6 to Fri 8 dates where the delay put them.
            a.SetField(437, "2027-01-05 17:00");
            Assert.Equal(Jan(5, 17), a.Deadline.Date);
            AssertDates(a, Jan(6, 8), Jan(8, 17));
        }

        [Fact]
        public void Active_GoesDownToSubtasksAndUpToSummaries()
        {
            var file = NewProject();
            Task s = Add(file, "S", "1d");
            Task x = Add(file, "X", "1d", s);
            Task y = Add(file, "Y", "1d", s);

            // Deactivating the summary deactivates each of its subtasks, and an inactive subtask
            // refuses a percent complete.
            s.SetField(1279, "No");
            Assert.False(x.Active.Bool || y.Active.Bool);
            Assert.False(x.SetField(32, "50%"));

            // Reactivating one subtask reactivates its summary but not the sibling Y.
            x.SetField(1279, "Yes");
            Assert.True(s.Active.Bool);
            Assert.False(y.Active.Bool);
        }

        [Fact]
        public void PercentComplete_SetsActualsAndStop()
        {
            var file = NewProject();
            Task a = Add(file, "A", "4d");
            // Half of 4 days gives 2 actual and 2 remaining days. The actual start is the task
            // start, Mon 4 08:00, and Stop is the end of the done part, Tue 5 17:00, with no
            // actual finish yet.
            a.SetField(32, "50%");
            Assert.Equal(Jan(4, 8), a.ActualStart.Date);
            Assert.Equal(DateTime.MinValue, a.ActualFinish.Date);
            Assert.Equal(2, Days(a.ActualDuration));
            Assert.Equal(2, Days(a.RemainingDuration));
            Assert.Equal(Jan(5, 17), a.Stop.Date);
            // The 2 days done stay: 25% of the 8 days to Wed of the next week.
            a.SetField(36, "2027-01-13");
            Assert.Equal(25M, a.PercentComplete.Percent);
            Assert.Equal(2, Days(a.ActualDuration));

            // At 100% the actual finish is the finish, Wed 13 17:00.
            a.SetField(32, "100%");
            Assert.Equal(Jan(13, 17), a.ActualFinish.Date);

            // At 0% the actual start is cleared.
            a.SetField(32, "0%");
            Assert.Equal(DateTime.MinValue, a.ActualStart.Date);

            // Cut to no duration, a started task is a milestone that is done.
            a.SetField(32, "50%");
            Assert.True(a.SetField(29, "0d"));
            Assert.True(a.Milestone.Bool);
            Assert.Equal(100M, a.PercentComplete.Percent);
        }

        // 25% of 1 + 3 + 2 days is 1.5 days, given in start order: X (Mon), Z (Mon), Y (Tue, after X).
        [Fact]
        public void PercentComplete_OnSummary_IsSpreadInStartOrder()
        {
            var file = NewProject();
            Task s = Add(file, "S", "1d");
            Task x = Add(file, "X", "1d", s);
            Task y = Add(file, "Y", "3d", s);
            Task z = Add(file, "Z", "2d", s);
            // Y, with ID 3, now follows X and starts on Tue, while the summary still has no actual
            // start.
            x.SetField(48, "3");
            Assert.Equal(DateTime.MinValue, s.ActualStart.Date);

            // The subtasks hold 6 days, so 25% is 1.5 days. X (1 day) takes 1 day and is at 100%;
            // Z (2 days) takes the remaining 0.5 and is at 25%; Y gets nothing. The summary shows
            // the 25% it was given.
            s.SetField(32, "25%");
            Assert.Equal(100M, x.PercentComplete.Percent);
            Assert.Equal(25M, z.PercentComplete.Percent);
            Assert.Equal(0M, y.PercentComplete.Percent);
            Assert.Equal(25M, s.PercentComplete.Percent);

            // Done, the summary is no longer critical.
            Assert.True(s.Critical.Bool);
            s.SetField(32, "100%");
            Assert.False(s.Critical.Bool);
        }

        [Fact]
        public void ActualStartAndFinish()
        {
            var file = NewProject();
            Task a = Add(file, "A", "4d");
            // An actual start moves the task to begin on Tue 5 but leaves it at 0%.
            a.SetField(41, "2027-01-05");
            Assert.Equal(Jan(5, 8), a.ActualStart.Date);
            AssertDates(a, Jan(5, 8), Jan(8, 17));
            Assert.Equal(0M, a.PercentComplete.Percent);

            Task b = Add(file, "B", "4d");
            // The planned finish is Thu 7. An actual finish on Fri 8 stretches B to 5 days and
            // completes it, with the actual start at the task start.
            b.SetField(42, "2027-01-08");
            Assert.Equal(Jan(4, 8), b.ActualStart.Date);
            Assert.Equal(Jan(8, 17), b.ActualFinish.Date);
            Assert.Equal(5, Days(b.Duration));
            Assert.Equal(100M, b.PercentComplete.Percent);
        }

        [Fact]
        public void ActualAndRemainingDuration()
        {
            var file = NewProject();
            Task a = Add(file, "A", "4d");
            // 1 of 4 days done gives 25%, with 3 days remaining.
            a.SetField(28, "1d");
            Assert.Equal(25M, a.PercentComplete.Percent);
            Assert.Equal(3, Days(a.RemainingDuration));

            // 1 day done and 5 to go: 6 days.
            a.SetField(31, "5d");
            Assert.Equal(6, Days(a.Duration));
            // These are checked to 6 decimal places rather than exactly.
            Assert.Equal(1, Days(a.ActualDuration), 6);
            Assert.Equal(5, Days(a.RemainingDuration), 6);

            // An actual duration beyond the 6 days lengthens the task to 8 days and completes it.
            a.SetField(28, "8d");
            Assert.Equal(8, Days(a.Duration));
            Assert.Equal(100M, a.PercentComplete.Percent);

            // Nothing done and nothing to go: a milestone at 0%.
            Task b = Add(file, "B", "4d");
            Assert.True(b.SetField(31, "0d"));
            Assert.True(b.Milestone.Bool);
            Assert.Equal(0M, b.PercentComplete.Percent);
        }

        // An unassigned 4-day task works 32 h.
        [Fact]
        public void ActualAndRemainingWork()
        {
            var file = NewProject();
            Task a = Add(file, "A", "4d");
            // 8 h done of the 32 h is 25%.
            a.SetField(2, "8h");
            Assert.Equal(32, Hours(a.Work));
            Assert.Equal(8, Hours(a.ActualWork));
            Assert.Equal(25M, a.PercentComplete.Percent);

            // 8 h remaining after the 8 h done makes 16 h of work, half of it done.
            a.SetField(4, "8h");
            Assert.Equal(16, Hours(a.Work));
            Assert.Equal(50M, a.PercentComplete.Percent);

            Task b = Add(file, "B", "4d");
            b.SetField(0, "32h");
            // With no work done, 0 h remaining brings the work down to 0 h at 0%.
            Assert.True(b.SetField(4, "0h"));
            Assert.Equal(0, Hours(b.Work));
            Assert.Equal(0M, b.PercentComplete.Percent);
        }

        [Fact]
        public void PhysicalPercentAndEarnedValueMethod_NotOnSummaries()
        {
            var file = NewProject();
            Task s = Add(file, "S", "1d");
            Task x = Add(file, "X", "2d", s);
            // Subtask X accepts a physical percent complete and the earned value method; summary S
            // refuses both with false.
            x.SetField(1119, "30%");
            x.SetField(1122, "Physical % Complete");
            Assert.Equal(30M, x.PhysicalPercentComplete.Percent);
            Assert.Equal(MPPEarnedValueMethodEnum.PHYSICAL_PERCENT_COMPLETE, x.EarnedValueMethod.EarnedValueMethod);
            Assert.False(s.SetField(1119, "30%"));
            Assert.False(s.SetField(1122, "Physical % Complete"));
        }

        [Fact]
        public void PredecessorsAndSuccessors_LinkBothSides()
        {
            var file = NewProject();
            Task a = Add(file, "A", "3d");
            Task b = Add(file, "B", "2d");
            Task c = Add(file, "C", "1d");
            // B follows A. The successor list "2,3" then adds C and keeps B once, so both start on
            // Thu 7, after A's finish on Wed 6.
            b.SetField(47, "1");
            a.SetField(48, "2,3");
            AssertDates(b, Jan(7, 8), Jan(8, 17));
            AssertDates(c, Jan(7, 8), Jan(7, 17));
            Assert.Equal(new[] { b, c }, a.Successors.Select(r => r.RelTask));

            // Empty text removes B's only link from both tasks, and B goes back to Mon 4 to Tue 5.
            b.SetField(47, "");
            Assert.Empty(b.Predecessors);
            Assert.Equal(new[] { c }, a.Successors.Select(r => r.RelTask));
            AssertDates(b, Jan(4, 8), Jan(5, 17));
        }

        // 1 A, 2 S holds 3 T, which holds 4 X; 5 B after A, 6 C after B.
        [Theory]
        [InlineData(5, "1,1", MPPPredecessorExceptionType.DUPLICATE_DEPENDENCY)]
        [InlineData(5, "5", MPPPredecessorExceptionType.ITSELF_DEPENDENCY)]
        [InlineData(4, "2", MPPPredecessorExceptionType.SUMMARY_TO_SUBTASK_DEPENDENCY)]
        [InlineData(2, "4", MPPPredecessorExceptionType.SUMMARY_TO_SUBTASK_DEPENDENCY)]
        [InlineData(1, "6", MPPPredecessorExceptionType.CIRCULAR_DEPENDENCY)]
        [InlineData(2, "1FF", MPPPredecessorExceptionType.SUMMARY_SF_FS_DEPENDENCY)]
        public void RefusedLinks_ThrowAndKeepTheLinks(int id, string predecessors, MPPPredecessorExceptionType type)
        {
            var file = NewProject();
            Task a = Add(file, "A", "3d");
            Task s = Add(file, "S");
            Add(file, "X", "1d", Add(file, "T", null, s));
            Task b = Add(file, "B", "2d");
            b.SetField(47, "1");
            Add(file, "C", "1d").SetField(47, "5");
            Task task = file.AllTasks.Single(t => t.ID == id);

            // Each refused list throws its reason. "1,1" names A twice, a task cannot precede
            // itself, a summary and its own subtask cannot be linked, A after C would close the
            // loop A, B, C, and FF into a summary is refused.
            var e = Assert.Throws<MPPPredecessorsException>(() => task.SetField(47, predecessors));
            Assert.Equal(type, e.Type);
            // After the exception every existing link is still there, and only B had a
            // predecessor.
            Assert.Equal(new[] { a }, b.Predecessors.Select(r => r.RelTask));
            Assert.Equal(new[] { b }, a.Successors.Select(r => r.RelTask));
            Assert.Equal(task == b ? 1 : 0, task.Predecessors.Count);

            // A successor link to a summary other than FS or SS is refused without an exception.
            a.SetField(48, "2FF");
            Assert.Equal(new[] { b }, a.Successors.Select(r => r.RelTask));
        }

        [Fact]
        public void Outline_IndentAndOutdent_RenumberTheTree()
        {
            var file = NewProject();
            Task a = Add(file, "A", "1d");
            Task b = Add(file, "B", "1d");
            Task c = Add(file, "C", "1d");
            Task d = Add(file, "D", "1d");
            // Asked for level 2, the first task stays at level 1, since no task above it can hold
            // it.
            a.SetField(85, "2");
            Assert.Equal(1, a.OutlineLevel);

            // C and D at level 2 become B's subtasks, which makes B a summary with outline and WBS
            // numbers 2.1 and 2.2.
            c.SetField(85, "2");
            d.SetField(85, "2");
            Assert.Equal(new[] { c, d }, b.ChildTasks);
            Assert.True(b.Summary.Bool);
            Assert.Equal("2.2", d.OutlineNumber);
            Assert.Equal("2.2", d.WBS);

            // The sibling below an outdented task becomes its subtask.
            c.SetField(85, "1");
            Assert.Empty(b.ChildTasks);
            Assert.False(b.Summary.Bool);
            Assert.Same(c, d.ParentTask);
            Assert.Equal(new[] { "1", "2", "3", "3.1" }, new[] { a, b, c, d }.Select(t => t.OutlineNumber));

            // A typed WBS is kept as given; after it is cleared, the WBS reads "3.0", not the
            // outline number "3".
            c.SetField(16, "C-1");
            Assert.Equal("C-1", c.WBS);
            c.SetField(16, "");
            Assert.Equal("3.0", c.WBS);
        }

        [Fact]
        public void Indent_DropsTheLinkToTheNewSummary()
        {
            var file = NewProject();
            Task a = Add(file, "A", "1d");
            Task b = Add(file, "B", "1d");
            Task c = Add(file, "C", "1d");
            b.SetField(47, "1");
            c.SetField(47, "1");

            // Indenting B under A removes B's link to A, now its summary, while C's link to A
            // stays.
            b.SetField(85, "2");
            Assert.Empty(b.Predecessors);
            Assert.Equal(new[] { c }, a.Successors.Select(r => r.RelTask));
        }

        // The work stops Tue 08:00 and resumes Wed 08:00: the third day moves to Thursday.
        [Fact]
        public void Split_MovesTheRestOfTheWork()
        {
            var file = NewProject();
            Task a = Add(file, "A", "3d");
            // This first pair leaves the finish at Wed 6 17:00; the second pair, which falls
            // inside the work, splits the task.
            a.SetField(100, "2027-01-04 08:00");
            a.SetField(99, "2027-01-05 08:00");
            Assert.Equal(Jan(6, 17), a.Finish.Date);

            a.SetField(100, "2027-01-05 08:00");
            a.SetField(99, "2027-01-06 08:00");
            Assert.Single(a.Splits);
            AssertDates(a, Jan(4, 8), Jan(7, 17));
            Assert.Equal(3, Days(a.Duration));

            // A fixed-duration task keeps its finish; the split takes a day of its duration.
            Task b = Add(file, "B", "3d");
            b.SetField(128, "Fixed Duration");
            b.SetField(100, "2027-01-05 08:00");
            b.SetField(99, "2027-01-06 08:00");
            // Start and finish stay Mon 4 to Wed 6, so with the split the working days drop from 3
            // to 2.
            AssertDates(b, Jan(4, 8), Jan(6, 17));
            Assert.Equal(2, Days(b.Duration));
        }
    }
}
