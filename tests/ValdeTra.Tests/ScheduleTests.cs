using System;
using System.Linq;
using ValdeTra.Mpp;
using Xunit;
using static ValdeTra.Tests.TestProject;

namespace ValdeTra.Tests
{
    public class ScheduleTests
    {
        // The example: S holds A (3d) and B (2d, after A); C (1d, after A); D (0d, after B
        // and C).
        private static MPPFile Example(out Task s, out Task a, out Task b, out Task c, out Task d)
        {
            MPPFile file = NewProject();
            s = Add(file, "S");
            a = Add(file, "A", "3d", s);
            b = Add(file, "B", "2d", s);
            c = Add(file, "C", "1d");
            d = Add(file, "D", "0d");
            b.SetField(47, a.ID.ToString());
            c.SetField(47, a.ID.ToString());
            d.SetField(47, b.ID + "," + c.ID);
            return file;
        }

        [Fact]
        public void ExampleScheduleDatesSlacksAndCriticalPath()
        {
            Example(out Task s, out Task a, out Task b, out Task c, out Task d);

            AssertDates(a, Jan(4, 8), Jan(6, 17));
            AssertDates(b, Jan(7, 8), Jan(8, 17));
            AssertDates(c, Jan(7, 8), Jan(7, 17));
            AssertDates(d, Jan(8, 17), Jan(8, 17));
            AssertDates(s, Jan(4, 8), Jan(8, 17));
            Assert.Equal(5M, s.Duration.Duration);
            Assert.True(d.Milestone.Bool);
            Assert.Equal(new[] { true, true, false, true }, new[] { a, b, c, d }.Select(t => t.Critical.Bool));
            Assert.Equal(1M, c.TotalSlack.Duration);
            Assert.Equal(1M, c.FreeSlack.Duration);
            Assert.Equal(TimeUnitsEnum.DAYS, c.TotalSlack.Type);
        }

        [Fact]
        public void LagAndConstraintMoveTheExample()
        {
            Example(out _, out Task a, out Task b, out Task c, out Task d);

            b.SetField(47, a.ID + "+1d");
            c.SetField(17, "Start No Earlier Than");
            c.SetField(18, "2027-01-11");

            AssertDates(b, Jan(8, 8), Jan(11, 17));
            AssertDates(c, Jan(11, 8), Jan(11, 17));
            AssertDates(d, Jan(11, 17), Jan(11, 17));
            Assert.Equal(a.ID + "FS+1 day", b.Predecessors.ToString());
        }

        // A runs Mon 08:00 - Wed 17:00; X (2 days) is linked to it by the text.
        [Theory]
        [InlineData("SS", 4, 8, 5, 17)]
        [InlineData("FF", 5, 8, 6, 17)]
        [InlineData("FF-2h", 4, 15, 6, 15)]
        [InlineData("SF+3d", 5, 8, 6, 17)]
        [InlineData("FS-1d", 6, 8, 7, 17)]
        public void LinkTypesAndLagsPlaceTheSuccessor(string link, int startDay, int startHour, int finishDay, int finishHour)
        {
            MPPFile file = NewProject();
            Task a = Add(file, "A", "3d");
            Task x = Add(file, "X", "2d");

            x.SetField(47, a.ID + link);

            AssertDates(x, Jan(startDay, startHour), Jan(finishDay, finishHour));
        }

        // P, the last row, is the predecessor of S and changes last: the calculation must take
        // P before S's subtasks and those before S.
        [Fact]
        public void SummaryPredecessorHoldsBackItsSubtasksWhateverTheRowOrder()
        {
            MPPFile file = NewProject();
            Task s = file.AddTask();
            Task x = Add(file, "X", "1d", s);
            Task y = Add(file, "Y", "2d", s);
            Task p = Add(file, "P", "2d");
            y.SetField(47, x.ID.ToString());
            s.SetField(47, p.ID.ToString());

            p.SetField(29, "3d");

            AssertDates(x, Jan(7, 8), Jan(7, 17));
            AssertDates(y, Jan(8, 8), Jan(11, 17));
            AssertDates(s, Jan(7, 8), Jan(11, 17));
            Assert.Equal(3M, s.Duration.Duration);
            Assert.Equal(Jan(11, 17), file.ProjectHeader.FinishDate);
            Assert.True(p.Critical.Bool);
        }

        [Fact]
        public void AsLateAsPossibleTasksEndAtTheProjectFinish()
        {
            MPPFile file = NewProject();
            Add(file, "A", "3d");
            Task x = Add(file, "X", "1d");
            Task y = Add(file, "Y", "1d");
            y.SetField(47, x.ID.ToString());
            y.SetField(17, "As Late As Possible");

            x.SetField(17, "As Late As Possible");

            AssertDates(x, Jan(5, 8), Jan(5, 17));
            AssertDates(y, Jan(6, 8), Jan(6, 17));
            Assert.Equal(Jan(4, 8), x.EarlyStart.Date);
            Assert.Equal(Jan(6, 8), y.EarlyStart.Date);
        }

        // Z, as late as possible, moves to Tue; W, its as-soon-as-possible successor, follows it.
        [Fact]
        public void SuccessorOfAMovedAsLateAsPossibleTaskFollowsIt()
        {
            MPPFile file = NewProject();
            Add(file, "X", "3d");
            Task z = Add(file, "Z", "1d");
            Task w = Add(file, "W", "1d");
            w.SetField(47, z.ID.ToString());

            z.SetField(17, "As Late As Possible");

            AssertDates(z, Jan(5, 8), Jan(5, 17));
            AssertDates(w, Jan(6, 8), Jan(6, 17));
            Assert.True(w.Critical.Bool);
            Assert.Equal(Jan(6, 17), file.ProjectHeader.FinishDate);
        }

        [Fact]
        public void ManualTaskKeepsItsDatesAndGetsScheduledOnesFromItsLinks()
        {
            MPPFile file = NewProject();
            Task a = Add(file, "A", "3d");
            Task m = Add(file, "M", "2d");
            m.SetField(1280, "Manually Scheduled");
            m.SetField(47, a.ID.ToString());
            AssertDates(m, Jan(7, 8), Jan(8, 17));

            m.SetField(35, "2027-01-11");

            AssertDates(m, Jan(11, 8), Jan(12, 17));
            Assert.Equal(Jan(7, 8), m.ScheduledStart.Date);
            Assert.Equal(Jan(8, 17), m.ScheduledFinish.Date);
            Assert.Equal(Jan(12, 17), file.ProjectHeader.FinishDate);
        }

        // Elapsed days are clock time: 3 from Mon 08:00 end Thu 08:00, and Mon 08:00 to Fri 17:00
        // is 105 h, 4.375 edays.
        [Fact]
        public void ElapsedDurationRunsOnClockTime()
        {
            MPPFile file = NewProject();
            Task a = Add(file, "A", "3ed");
            Task b = Add(file, "B", "1d");
            b.SetField(47, a.ID.ToString());

            AssertDates(a, Jan(4, 8), Jan(7, 8));
            AssertDates(b, Jan(7, 8), Jan(7, 17));

            a.SetField(36, "2027-01-08");
            Assert.Equal(4.375M, a.Duration.Duration);
            AssertDates(a, Jan(4, 8), Jan(8, 17));
        }

        // Inactive C ends after A but moves neither the project finish nor A's slack.
        [Fact]
        public void InactiveTaskDoesNotMoveTheProjectFinish()
        {
            MPPFile file = NewProject();
            Task a = Add(file, "A", "3d");
            Add(file, "C", "5d").SetField(1279, "No");

            Assert.Equal(Jan(6, 17), file.ProjectHeader.FinishDate);
            Assert.Equal(0M, a.TotalSlack.Duration);
            Assert.True(a.Critical.Bool);
        }

        [Fact]
        public void AddTaskKeepsRowOrderIdsOutlineAndWbs()
        {
            MPPFile file = NewProject();
            Task s = file.AddTask();
            Task a = file.AddTask(s);
            Task c = file.AddTask();
            Task b = file.AddTask(s);

            Assert.Equal(new[] { file.AllTasks[0], s, a, b, c }, file.AllTasks);
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, file.AllTasks.Select(t => t.ID));
            Assert.Equal(new[] { 0, 1, 2, 4, 3 }, file.AllTasks.Select(t => t.UniqueID));
            Assert.Equal(new[] { "0", "1", "1.1", "1.2", "2" }, file.AllTasks.Select(t => t.OutlineNumber));
            Assert.Equal(new[] { "1.0", "1.1", "1.2", "2.0" }, new[] { s, a, b, c }.Select(t => t.WBS));
            Assert.Equal(new[] { 0, 1, 2, 2, 1 }, file.AllTasks.Select(t => t.OutlineLevel));
            Assert.True(s.Summary.Bool);
            Assert.Same(b, file.getTaskByUniqueID(4));
            Assert.Equal("1 day?", c.Duration.ToString());
            AssertDates(c, Jan(4, 8), Jan(4, 17));
        }

        [Theory]
        [InlineData("2FS", "2")]
        [InlineData("2ss", "2SS")]
        [InlineData("3SS+1d", "3SS+1 day")]
        [InlineData("3FF-2h", "3FF-2 hours")]
        [InlineData(" 2SF , 3 ", "2SF,3")]
        [InlineData("2FS+0.5ed", "2FS+0.5 edays")]
        public void PredecessorTextReadsBackCanonically(string text, string canonical)
        {
            MPPFile file = NewProject();
            Add(file, "A", "1d");
            Add(file, "B", "1d");
            Add(file, "C", "1d");
            Task d = Add(file, "D", "1d");

            d.SetField(47, text);
            MPPRelationList again = new MPPRelationList(file, d.Predecessors.ToString());

            Assert.Equal(canonical, d.Predecessors.ToString());
            Assert.Equal(canonical, again.ToString());
            Assert.All(d.Predecessors, r => Assert.Same(d, r.RelTask.Successors.Single().RelTask));
        }

        // Y follows summary S, so Y before S's subtask X closes a circle; X before Y does not.
        [Fact]
        public void CircleThroughASummaryIsFound()
        {
            MPPFile file = NewProject();
            Task s = file.AddTask();
            Task x = Add(file, "X", "1d", s);
            Task y = Add(file, "Y", "1d");
            y.SetField(47, s.ID.ToString());

            Assert.True(file.CheckForCicles(x, y));
            Assert.False(file.CheckForCicles(y, x));
            Assert.Equal(MPPPredecessorExceptionType.CIRCULAR_DEPENDENCY, file.GetTaskCircularLinkingType(x, y));
            Assert.False(x.SetField(47, "99"));
            Assert.Empty(x.Predecessors);
        }

        // A -> B -> C: C before A closes a circle, A before C does not.
        [Fact]
        public void CanBeSuccessorOfRefusesACircle()
        {
            MPPFile file = NewProject();
            Task a = Add(file, "A", "1d");
            Task b = Add(file, "B", "1d");
            Task c = Add(file, "C", "1d");
            b.SetField(47, a.ID.ToString());
            c.SetField(47, b.ID.ToString());

            Assert.False(a.CanBeSuccessorOf(c));
            Assert.True(c.CanBeSuccessorOf(a));
        }

        [Theory]
        [InlineData(4, 8, 24, 6, 17)]     // 3 days from Monday 08:00
        [InlineData(8, 8, 8, 8, 17)]      // 1 day from Friday 08:00
        [InlineData(8, 17, 1, 11, 9)]     // over the weekend
        [InlineData(5, 11, 2, 5, 14)]     // over lunch
        [InlineData(7, 8, -24, 4, 8)]     // back 3 days from Thursday 08:00
        [InlineData(11, 9, -2, 8, 16)]    // back over the weekend
        public void CalendarAddsWorkingTime(int day, int hour, int hours, int endDay, int endHour)
        {
            MPXCalendar calendar = new MPPFile().GetProjectCalendar();

            DateTime end = calendar.getDate(Jan(day, hour), TimeSpan.FromHours(hours));

            Assert.Equal(Jan(endDay, endHour), end);
            Assert.Equal(TimeSpan.FromHours(hours), calendar.getTimeSpan(Jan(day, hour), end, true));
        }

        [Theory]
        [InlineData(8, 17, 11, 8, 8, 17)]   // Friday 17:00
        [InlineData(11, 8, 11, 8, 8, 17)]   // Monday 08:00
        [InlineData(5, 12, 5, 13, 5, 12)]   // lunch
        [InlineData(9, 10, 11, 8, 8, 17)]   // Saturday
        [InlineData(5, 10, 5, 10, 5, 10)]   // working time stays
        public void CalendarMovesDatesOntoWorkingTime(int day, int hour, int startDay, int startHour, int finishDay, int finishHour)
        {
            MPXCalendar calendar = new MPPFile().GetProjectCalendar();

            Assert.Equal(Jan(startDay, startHour), calendar.getStart(Jan(day, hour)));
            Assert.Equal(Jan(finishDay, finishHour), calendar.getFinish(Jan(day, hour)));
        }
    }
}
