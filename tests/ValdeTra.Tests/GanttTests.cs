using System;
using System.Linq;
using ValdeTra.Mpp;
using ValdeTra.Mpp.Formatting;
using Xunit;
using static ValdeTra.Tests.TestProject;

namespace ValdeTra.Tests
{
    public class GanttTests
    {
        private const string Gantt = "Gantt Chart";

        // Mon 2027-01-04 08:00: A (3 days, Mon 08:00 - Wed 17:00) -> B (2 days); C (1 day) runs
        // beside them with 4 days of slack, so A and B are critical and C is not.
        private static MPPFile Example(out Task a, out Task b, out Task c)
        {
            MPPFile file = NewProject();
            a = Add(file, "A", "3d");
            b = Add(file, "B", "2d");
            b.SetField(47, "1");
            c = Add(file, "C", "1d");
            foreach (Task task in file.AllTasks)
            {
                task.SetMetrics(false, true);
            }
            return file;
        }

        private static BarStyleGanttChart Style(MPPFile file, string name)
        {
            return file.Views[Gantt].BarStyles.Cast<BarStyleGanttChart>().First(s => s.Name == name);
        }

        [Fact]
        public void CriticalTaskPassesOnlyTheCriticalStyle()
        {
            MPPFile file = Example(out Task a, out _, out Task c);
            BarStyleGanttChart critical = Style(file, "Critical");
            BarStyleGanttChart normal = Style(file, "Task");

            Assert.True(Task.CheckStyleGantt(a, critical.Style_ShowForTasks, critical.Style_HideForTasks));
            Assert.False(Task.CheckStyleGantt(a, normal.Style_ShowForTasks, normal.Style_HideForTasks));
            Assert.False(Task.CheckStyleGantt(c, critical.Style_ShowForTasks, critical.Style_HideForTasks));
            Assert.True(Task.CheckStyleGantt(c, normal.Style_ShowForTasks, normal.Style_HideForTasks));
        }

        [Fact]
        public void HiddenBarFailsEveryShowMask()
        {
            Example(out Task a, out _, out _);
            Assert.True(Task.CheckStyleGanttShow(a, 0));

            a.SetField(109, "true");

            Assert.False(Task.CheckStyleGanttShow(a, 0));
            Assert.True(Task.CheckStyleGanttHide(a, 0));
        }

        [Fact]
        public void FlagFilterShowsAndHidesBySetFlag()
        {
            Example(out Task a, out _, out _);
            long flag = (long)StyleFilter.Task_Flag1;
            Assert.False(Task.CheckStyleGanttShow(a, flag));
            Assert.True(Task.CheckStyleGanttHide(a, flag));

            a.SetField(72, "true");

            Assert.True(Task.CheckStyleGanttShow(a, flag));
            Assert.False(Task.CheckStyleGanttHide(a, flag));
        }

        // A manual task whose start is typed as text has a placeholder; an unset external flag
        // counts as not external.
        [Fact]
        public void PlaceholderAndExternalFilters()
        {
            Example(out Task a, out Task b, out _);
            long placeholder = (long)StyleFilter.Task_With_Placeholder;
            a.SetField(1280, "Manually Scheduled");
            a.SetField(35, "soon");

            Assert.True(Task.CheckStyleGanttShow(a, placeholder));
            Assert.False(Task.CheckStyleGanttShow(b, placeholder));

            b.ExternalTask = null;
            Assert.True(Task.CheckStyleGanttHide(b, (long)StyleFilter.Task_External));
        }

        // Metric days from Mon 00:00 at step 20: start 8/24 d -> 6.667, finish Wed 17:00 =
        // 2 17/24 d -> 54.167; 25% of 3 days = 6 h of work -> Mon 15:00 = 15/24 d -> 12.5. No
        // baseline leaves both ends NaN.
        [Theory]
        [InlineData(35, 36, "0", true, 20.0 / 3, 20 * (2 + 17.0 / 24))]
        [InlineData(35, 119, "25", true, 20.0 / 3, 12.5)]
        [InlineData(43, 44, "0", false, double.NaN, double.NaN)]
        public void SetDrawStartFinishGivesMetricDaysTimesStep(int from, int to, string percent, bool drawn, double start, double finish)
        {
            Example(out Task a, out _, out _);
            a.SetField(32, percent);
            a.SetMetrics(false, true);

            Assert.Equal(drawn, Task.SetDrawStartFinish(a, out double x, out double y, from, to, 20f, true));
            Assert.Equal(start, x, 6);
            Assert.Equal(finish, y, 6);
        }

        // A grows to 4 days (Mon - Thu 17:00) and B moves to Fri - Mon 01-11 17:00: the bars follow.
        [Fact]
        public void BarsFollowTheCalculationAfterAnEdit()
        {
            Example(out Task a, out Task b, out _);

            a.SetField(29, "4 days");

            Task.SetDrawStartFinish(a, out double x, out double y, 35, 36, 20f, true);
            Task.SetDrawStartFinish(b, out double bx, out double by, 35, 36, 20f, true);
            Assert.Equal(20.0 / 3, x, 6);
            Assert.Equal(20 * (3 + 17.0 / 24), y, 6);
            Assert.Equal(20 * (4 + 8.0 / 24), bx, 6);
            Assert.Equal(20 * (7 + 17.0 / 24), by, 6);
        }

        [Theory]
        [InlineData(false, 5, 0, 0, 255)]
        [InlineData(true, 0x0080FF, 0, 128, 255)]
        public void SetLinksColorRecordsTheMiddleShapeColour(bool rgb, int color, int r, int g, int bl)
        {
            MPPFile file = Example(out _, out _, out Task c);
            BarStyleGanttChart normal = Style(file, "Task");
            normal.Color_RGB = rgb;
            normal.Middle_Color = color;

            c.SetLinksColor(file, Gantt);

            Assert.Equal(new MPPColor(r, g, bl), c.LinkColor[Gantt]);
            Assert.Equal(0, c.LinkRow[Gantt]);
            Assert.Equal(1, c.Metrics.ShapeMiddle[Gantt]);
        }

        [Fact]
        public void TaskUnderCollapsedSummaryIsHidden()
        {
            MPPFile file = NewProject();
            Task summary = file.AddTask();
            Task child = file.AddTask(summary);
            Task grandchild = file.AddTask(child);

            summary.SetField(0x7001, "true");

            Assert.False(summary.IsHidden);
            Assert.True(child.IsHidden);
            Assert.True(grandchild.IsHidden);

            summary.SetField(0x7001, "false");
            Assert.False(grandchild.IsHidden);
        }

        [Fact]
        public void OutlineChangeRebuildsRollupTasks()
        {
            Example(out Task a, out Task b, out _);
            b.SetField(82, "true");

            b.SetField(85, "2");
            Assert.Equal(new[] { b }, a.RollupTasks);

            b.SetField(85, "1");
            Assert.Empty(a.RollupTasks);
        }

        // Offset (100, 40), 20 px a day: the start 8/24 d lies at 6.67 px -> 106; round bars
        // snap it down to the 20 px unit -> 100; against a baseline from Tue 08:00 it lies at
        // 1 8/24 d = 26.67 px -> 126. Y is the middle of the 12 px bar.
        [Theory]
        [InlineData(false, false, 106)]
        [InlineData(true, false, 100)]
        [InlineData(false, true, 126)]
        public void GetTaskStartPointPlacesTheBarStart(bool roundBars, bool baseline, int x)
        {
            MPPFile file = Example(out Task a, out _, out _);
            ViewData view = file.Views[Gantt];
            view.GLayout.RoundBars = roundBars;
            if (baseline)
            {
                a.SetField(43, "2027-01-05 08:00");
                a.SetField(44, "2027-01-07 17:00");
                view.ProgressLines.ProgressLinesRelationTo = ViewData.ProgressLineRelation.Baseline;
            }

            Assert.True(a.GetTaskStartPoint(file, view, 20f, new MPPPoint(100, 40), 0, 20f, out MPPPoint p));
            Assert.Equal(x, p.X);
            Assert.Equal(46, p.Y);
        }

        // A is 50% done. On Tue (2 days counted, 66.7% elapsed) the cap is 50%: half of the
        // 2 3/8 days from 08:00 Mon to 17:00 Wed = 1.1875 d -> Tue 12:30, moved on to the next
        // working time 13:00 (+1/48 d). Before the start the answer is -1.
        [Theory]
        [InlineData(5, 1.1875 + 1.0 / 48)]
        [InlineData(2, -1.0)]
        [InlineData(31, 1.1875 + 1.0 / 48)]
        public void GetMetricPercentCompleteForDateFollowsTheProgress(int day, double expected)
        {
            MPPFile file = Example(out Task a, out _, out _);
            a.SetField(32, "50");
            a.SetMetrics(false, true);

            Assert.Equal(expected, a.GetMetricPercentCompleteForDate(new DateTime(2027, 1, day), file.Views[Gantt]), 6);
        }
    }
}
