using System;
using System.Linq;
using ValdeTra.Mpp;
using Xunit;
using static ValdeTra.Tests.TestProject;

namespace ValdeTra.Tests
{
    public class ResourceTests
    {
        // A 5-day task (40 working hours): work is the working time at the sum of the units.
        [Theory]
        [InlineData("Bob[50%]", 20)]
        [InlineData("Ann,Bob[50%]", 60)]
        public void ResourceNames_GiveWorkAtTheirUnits(string names, double hours)
        {
            MPPFile file = NewProject();
            Task task = Add(file, "A", "5d");

            task.SetField(49, names);

            Assert.Equal(hours, Hours(task.Work), 6);
            Assert.Equal(5, Days(task.Duration), 6);
            Assert.Equal(names, task.ResourceNames.ToString());
        }

        // 5-day task with Bob full time (40h), then one edit. Fixed units keeps units: new units
        // or work move the finish (40h at 50% = 10d, 20h at 100% = 2.5d), a new duration gives new
        // work (10d = 80h). Fixed work keeps 40h: a second resource halves the duration, 10d
        // halves the units. Fixed duration keeps 5d: Ann doubles the work, 80h doubles the units.
        [Theory]
        [InlineData("Fixed Units", 49, "Bob[50%]", 40, 10)]
        [InlineData("Fixed Units", 0, "20h", 20, 2.5)]
        [InlineData("Fixed Units", 29, "10d", 80, 10)]
        [InlineData("Fixed Work", 49, "Bob,Ann", 40, 2.5)]
        [InlineData("Fixed Work", 29, "10d", 40, 10)]
        [InlineData("Fixed Duration", 49, "Bob,Ann", 80, 5)]
        [InlineData("Fixed Duration", 0, "80h", 80, 5)]
        public void Edits_FollowTheTaskType(string type, int field, string value, double hours, double days)
        {
            MPPFile file = NewProject();
            Task task = Add(file, "A", "5d");
            task.SetField(128, type);
            task.SetField(49, "Bob");
            Assert.Equal(40, Hours(task.Work), 6);

            task.SetField(field, value);

            Assert.Equal(hours, Hours(task.Work), 6);
            Assert.Equal(days, Days(task.Duration), 6);
        }

        // A: Bob (10/h) at 50% for 5d = 20h = 200, plus fixed cost 100 = 300. B: Ann, created by
        // the assignment, then rated 20/h: 2d = 16h = 320. Summary S: 36h and 620.
        [Fact]
        public void Cost_IsWorkTimesRatePlusFixedCost_AndSummariesSum()
        {
            MPPFile file = NewProject();
            Resource bob = AddResource(file, "Bob", 10);
            Task s = Add(file, "S", "1d");
            Task a = Add(file, "A", "5d", s);
            Task b = Add(file, "B", "2d", s);
            a.SetField(8, "100");
            a.SetField(49, "Bob[50%]");
            b.SetField(49, "Ann");

            Assert.True(file.AllResourcesMerged["Ann"].SetField(6, "20"));
            file.CalculateProject();

            Assert.Same(bob, a.ResourceAssignments.Single().Resource);
            Assert.Equal(300M, a.Cost.Cost);
            Assert.Equal(320M, b.Cost.Cost);
            Assert.Equal(36, Hours(s.Work), 6);
            Assert.Equal(620M, s.Cost.Cost);
            // Half done: half of A's cost is actual, and the summary's actual cost is its subtasks'.
            a.SetField(32, "50%");
            Assert.Equal((150M, 150M), (a.ActualCost.Cost, a.RemainingCost.Cost));
            Assert.Equal((150M, 470M), (s.ActualCost.Cost, s.RemainingCost.Cost));
        }

        // Unknown names become resources of the file: "Zed[100%]" a work resource (full time
        // prints bare), "Steel[5 kg]" a material labelled kg. 5 kg at 3 a kg cost 15; material adds no work (Zed: 1d = 8h).
        [Fact]
        public void UnknownNames_CreateResources()
        {
            MPPFile file = NewProject();
            Task task = Add(file, "A", "1d");

            task.SetField(49, "Zed[100%],Steel[5 kg]");
            Resource steel = file.AllResourcesMerged["Steel"];
            steel.SetField(6, "3");
            file.CalculateProject();

            Resource zed = file.AllResourcesMerged["Zed"];
            Assert.Equal(MPPResourceTypeEnum.WORK, zed.Type.ResourceType);
            Assert.Equal("Z", zed.Initials);
            Assert.Equal(MPPResourceTypeEnum.MATERIAL, steel.Type.ResourceType);
            Assert.Equal("kg", steel.MaterialLabel);
            Assert.Equal(new[] { "Steel", "Zed" }, task.ResourceAssignmentsSorted().Cast<ResourceAssignment>().Select(ra => ra.ResourceName));
            Assert.Equal(8, Hours(task.Work), 6);
            Assert.Equal(15M, task.Cost.Cost);
            Assert.Equal("Zed,Steel[5 kg]", task.ResourceNames.ToString());
        }

        // Clearing the names leaves the placeholder of an unassigned task; naming a resource
        // again removes it.
        [Fact]
        public void ClearingNames_LeavesThePlaceholder_AndNamingReplacesIt()
        {
            MPPFile file = NewProject();
            Task task = Add(file, "A", "1d");
            task.SetField(49, "Bob");

            task.SetField(49, "");
            ResourceAssignment placeholder = task.ResourceAssignments.Single();
            Assert.False(placeholder.isAssigned);
            Assert.True(task.IsUnassigned);
            Assert.True(task.Unassigned);

            task.SetField(49, "Ann");
            Assert.Equal("Ann", task.ResourceAssignments.Single().ResourceName);
            Assert.False(placeholder.Remove());
        }

        // A rename follows into the file's keys and the task's names; a name in use is refused.
        [Fact]
        public void Rename_FollowsIntoFileAndTasks_AndRefusesATakenName()
        {
            MPPFile file = NewProject();
            Task task = Add(file, "A", "1d");
            task.SetField(49, "Ann,Bob[50%]");
            Resource bob = file.AllResourcesMerged["Bob"];

            Assert.False(bob.SetField(1, "Ann"));
            Assert.True(bob.SetField(1, "Rob"));

            Assert.Same(bob, file.AllResourcesMerged["Rob"]);
            Assert.False(file.AllResourcesMerged.ContainsKey("Bob"));
            Assert.Equal("Rob", bob.GetResourceFieldText(1, 0, file.Lang));
            Assert.Equal("Ann,Rob[50%]", task.ResourceNames.ToString());
        }

        // Over the first two days (Mon 08:00 - Tue 17:00) of a 5-day task: 8h of Bob at 50%, and
        // 16h of an unassigned task's own 40h.
        [Theory]
        [InlineData(null, 16)]
        [InlineData("Bob[50%]", 8)]
        public void CumulativeWork_BetweenTwoDates(string names, float hours)
        {
            MPPFile file = NewProject();
            Task s = Add(file, "S", "1d");
            Task task = Add(file, "A", "5d", s);
            if (names == null)
            {
                task.SetField(0, "40h");
            }
            else
            {
                task.SetField(49, names);
            }

            Assert.Equal(hours, task.GetCumulativeWork(Jan(4, 8), Jan(5, 17)), 3);
            Assert.Equal(hours, s.GetCumulativeWork(Jan(4, 8), Jan(5, 17)), 3);
        }

        // S over A (2d: Mon - Tue) and B (5d: Mon - Fri). On Wednesday the schedule leaves B; by
        // actual finishes both remain until A is complete. A leaf counts itself before its finish.
        [Fact]
        public void RemainingTasks_ByFinishAndByActualFinish()
        {
            MPPFile file = NewProject();
            Task s = Add(file, "S", "1d");
            Task a = Add(file, "A", "2d", s);
            Add(file, "B", "5d", s);
            DateTime wed = new DateTime(2027, 1, 6);

            Assert.Equal(1, s.GetRemainingTasks(wed));
            Assert.Equal(2, s.GetActualRemainingTasks(wed));
            Assert.Equal(1, a.GetRemainingTasks(Jan(4, 8)));
            Assert.Equal(0, a.GetRemainingTasks(wed));

            a.SetField(32, "100%");
            Assert.Equal(1, s.GetActualRemainingTasks(wed));
        }

        // Baseline Mon 08:00 - Fri 17:00, 5d and 20h: spread evenly at 0.5, so 8h in the first two
        // days. The baseline data is laid when the task records are written.
        [Fact]
        public void BaselineTimephasedData_SpreadsTheBaselineWork()
        {
            MPPFile file = NewProject();
            Task task = Add(file, "A", "5d");
            task.SetField(43, "2027-01-04 08:00");
            task.SetField(44, "2027-01-08 17:00");
            task.SetField(27, "5d");
            task.SetField(1, "20h");

            file.WriteTaskRecords();

            Assert.Equal(8, task.BaselineTPDList.GetDurationForInterval(Jan(4, 8), Jan(5, 17)).getDuration(MPPTimeUnit.HOURS), 6);

            // Shown in days, the baseline work still leaves 20 - 8 hours.
            task.BaselineWork.ChangeUnits(TimeUnitsEnum.DAYS);
            Assert.Equal(12f, task.GetBaselineRemainingCumulativeWork(Jan(4, 8), Jan(5, 17)), 3);
        }

        // A (3d) split Tue 08:00 - Wed 08:00 works Mon, Wed and Thu. Its 8h done end Mon 17:00,
        // before the split, which takes nothing off them. Laid as two periods around the split,
        // the work loses nothing either.
        [Fact]
        public void SplitComesOffOnlyTheTimeItLiesIn()
        {
            MPPFile file = NewProject();
            Task a = Add(file, "A", "3d");
            a.SetField(2, "8h");
            a.SetField(100, "2027-01-05 08:00");
            a.SetField(99, "2027-01-06 08:00");

            Assert.Equal(8f, a.GetCumulativeActualWork(Jan(4, 8), Jan(8, 17)), 3);

            TPD period = a.TPDList[0];
            a.TPDList.Clear();
            a.TPDList.Add(new TPD { Start = Jan(4, 8), Finish = Jan(5, 8), Peak = 1, Calendar = period.Calendar });
            a.TPDList.Add(new TPD { Start = Jan(6, 8), Finish = Jan(7, 17), Peak = 1, Calendar = period.Calendar });
            Assert.Equal(24, a.TPDList.GetDurationForInterval(Jan(4, 8), Jan(8, 17), true).getDuration(MPPTimeUnit.HOURS), 6);
        }

        // A: Mon 08:00 - Fri 17:00, Bob at 10/h: 40h, cost 400. Baseline Mon-Fri, cost 500 (BAC).
        // 50% complete, status date Thu 17:00 = 32 of 40 hours (0.8). Earned share min(0.8, 0.5)
        // = 0.5: ACWP 400 * 0.5 = 200, BCWP 500 * 0.5 = 250; BCWS 500 * 0.8 = 400. SV -150 (-37.5%),
        // CV 50 (20%), SPI 0.625, CPI 1.25, EAC 200 + 250 / 1.25 = 400, VAC 100, TCPI 250 / 300.
        // At Tue 17:00 (0.4 elapsed) ACWP is 400 * 0.4 = 160.
        [Fact]
        public void EarnedValue_OfATaskHalfDoneAtTheStatusDate()
        {
            MPPFile file = NewProject();
            AddResource(file, "Bob", 10);
            Task task = Add(file, "A", "5d");
            task.SetField(49, "Bob");
            task.SetField(43, "2027-01-04 08:00");
            task.SetField(44, "2027-01-08 17:00");
            task.SetField(6, "500");
            task.SetField(32, "50%");
            file.ProjectHeader.StatusDate = new DateTime(2027, 1, 7, 17, 0, 0);

            file.CalculateProject();

            Assert.Equal(400M, task.Cost.Cost);
            Assert.Equal(200M, task.ACWP.Cost);
            Assert.Equal(250M, task.BCWP.Cost);
            Assert.Equal(400M, task.BCWS.Cost);
            Assert.Equal(-150M, task.SV.Cost);
            Assert.Equal(-37.5M, task.SVPercent.Percent);
            Assert.Equal(50M, task.CV.Cost);
            Assert.Equal(20M, task.CVPercent.Percent);
            Assert.Equal(0.625M, task.SPI.Number);
            Assert.Equal(1.25M, task.CPI.Number);
            Assert.Equal(400M, task.EAC.Cost);
            Assert.Equal(100M, task.VAC.Cost);
            Assert.Equal(250.0 / 300, (double)task.TCPI.Number, 6);
            Assert.Equal(160f, task.GetTimephasedField(TaskTimephasedFields.ACWP, Jan(4, 8), Jan(5, 17)), 3);
        }
    }
}
