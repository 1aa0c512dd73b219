/*
 * Exercises the task-field layer on a fresh project that the TestProject helpers build for each
 * test. Text goes in through Task.SetField and comes back out through GetTaskFieldText. SetField
 * returns false, and leaves the value alone, when the text does not fit the field or the row. The
 * undoManager must take back each recorded edit, including one that throws part way through.
 * CloneTask must copy values and links without sharing them with the source. FillManager fills
 * selected rows from source rows, and ValidatorBitMatrix turns a grid of selected cells into the
 * list of chosen columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;
using ValdeTra.support.CopyPasteCutDelete;
using ValdeTra.support.Fill;
using Xunit;
using static ValdeTra.Tests.TestProject;

namespace ValdeTra.Tests
{
    public class FieldsTests
    {
        // Text1, Number1, Cost1, Duration1, Flag1, Date1 ("NA" clears it), Finish1, Outline Code1,
        // the cost, duration, finish and work of baseline 1, then Duration, Milestone, Constraint
        // Type and Physical % Complete. A date typed alone takes 08:00, or 17:00 for a finish. The
        // text read back gives another task the same value.
        [Theory]
        [InlineData(51, "Alpha", "Alpha")]
        [InlineData(87, "12.5", "12.5")]
        [InlineData(106, "99.5", "99.5")]
        [InlineData(103, "3d", "3 days")]
        [InlineData(72, "yes", "Yes")]
        [InlineData(265, "2027-01-06", "2027-01-06 08:00")]
        [InlineData(265, "NA", "NA")]
        [InlineData(53, "2027-01-06", "2027-01-06 17:00")]
        [InlineData(416, "A.1", "A.1")]
        [InlineData(484, "120", "120")]
        [InlineData(487, "2d", "2 days")]
        [InlineData(483, "2027-01-08", "2027-01-08 17:00")]
        [InlineData(485, "16h", "16 hours")]
        [InlineData(29, "2.5d?", "2.5 days?")]
        [InlineData(24, "true", "True")]
        [InlineData(17, "Must Start On", "Must Start On")]
        [InlineData(1119, "40", "40%")]
        public void FieldText_ReadsBackThroughSetField(int field, string text, string expected)
        {
            MPPFile file = NewProject();
            Task task = Add(file, "A");
            Task copy = Add(file, "B");

            // SetField must accept every row of this table, so a false return here means the
            // parser refused a value that the field should take.
            Assert.True(task.SetField(field, text));
            copy.SetField(field, task.GetTaskFieldText(field, 0, file.Lang));

            // The expected text is the field's own normalized form, so "3d" reads "3 days" and
            // "yes" reads "Yes". Both tasks must show that form.
            Assert.Equal(expected, task.GetTaskFieldText(field, 0, file.Lang));
            Assert.Equal(expected, copy.GetTaskFieldText(field, 0, file.Lang));
        }

        [Fact]
        public void EnterpriseCustomField_TakesTypedValuesAndItsLookupOnly()
        {
            MPPFile file = NewProject();
            // Two neighbouring enterprise field ids are set up: the first holds numbers, and the
            // second holds text limited to a lookup list.
            int number = MPPFields.FirstECF, text = MPPFields.FirstECF + 1;
            file.Task_Enterprise_Extra_Fields[number] = new CustomField { Type = CustomField.FieldType.Number };
            CustomField color = new CustomField { Type = CustomField.FieldType.Text };
            color.Lookup.AddRange(new[] { "Red", "Green" });
            file.Task_Enterprise_Extra_Fields[text] = color;
            Task task = Add(file, "A");

            task.SetField(number, "42");
            // "Blue" is not in the lookup list of Red and Green, so the text field stays empty, as
            // the next assert shows.
            task.SetField(text, "Blue");
            Assert.Equal("", task.GetTaskFieldText(text, 0, file.Lang));
            task.SetField(text, "Green");

            // The number is stored in task.ECF as an MPPNumber with the decimal value 42, not as
            // the typed string.
            Assert.Equal(42M, ((MPPNumber)task.ECF[number]).Number);
            Assert.Equal("42", task.GetTaskFieldText(number, 0, file.Lang));
            Assert.Equal("Green", task.GetTaskFieldText(text, 0, file.Lang));
        }

        [Fact]
        public void OutlineCode_OnTheRiskField_TakesOnlyDefinedValues()
        {
            MPPFile file = NewProject();
            file.RiskManagement.Enabled = true;
            // Field 416 is set as the risk field, and the list registered below is the only set of
            // values it takes.
            file.RiskManagement.RiskFieldId = 416;
            file.Outline_Code.Values[0xB400000 | 416] = new List<string> { "High", "Low" };
            Task task = Add(file, "A");

            // "Medium" is not among High and Low, so SetField returns false and the field reads
            // back as empty.
            Assert.False(task.SetField(416, "Medium"));
            Assert.Equal("", task.GetTaskFieldText(416, 0, file.Lang));
            Assert.True(task.SetField(416, "High"));
            Assert.Equal("High", task.GetTaskFieldText(416, 0, file.Lang));
        }

        [Fact]
        public void Hyperlink_AddressSubAddressAndText()
        {
            Task task = Add(NewProject(), "A");

            // Field 218 sets the address that is kept in task.Hyperlink.
            task.SetField(218, "http://a.com");
            Assert.Equal("http://a.com", task.Hyperlink);
            // Field 219 adds a sub-address, which HyperlinkHref joins to the address with '#'.
            task.SetField(219, "Top");
            Assert.Equal("http://a.com#Top", task.HyperlinkHref);
            // Clearing the sub-address also drops the '#' from HyperlinkHref.
            task.SetField(219, "");
            Assert.Equal("http://a.com", task.HyperlinkHref);
            task.SetField(219, "Top");
            task.SetField(217, "Home");
            Assert.Equal("Home", task.GetTaskFieldText(217, 0, task.ParentFile.Lang));
            Assert.Equal("http://a.com", task.GetTaskFieldText(218, 0, task.ParentFile.Lang));
            Assert.Equal("Top", task.GetTaskFieldText(219, 0, task.ParentFile.Lang));

            // Clearing the address clears the sub-address with it, so all three parts read back as
            // empty.
            task.SetField(218, "");
            Assert.Equal("", task.Hyperlink + task.HyperlinkHref + task.HyperlinkSubAddress);
        }

        // Plain text is kept as RTF that reads back to it; RTF is kept as typed.
        [Fact]
        public void Notes_KeptAsRtfAndPlainText()
        {
            Task task = Add(NewProject(), "A");

            // The braces, the newline and the accented letter all need escaping in RTF, and
            // RtfToText must still give back the exact text.
            task.SetField(94, "a {b}\ncaf\u00e9");
            Assert.StartsWith(@"{\rtf1", task.Notes);
            Assert.Equal("a {b}\ncaf\u00e9", MPPFile.RtfToText(task.Notes));
            Assert.Equal("a {b}\ncaf\u00e9", task.GetTaskFieldText(94, 0, task.ParentFile.Lang));

            // Text that already starts with {\rtf1 is stored unchanged, and NotesText gives its
            // plain-text form.
            task.SetField(94, @"{\rtf1\ansi Hello}");
            Assert.Equal(@"{\rtf1\ansi Hello}", task.Notes);
            Assert.Equal("Hello", task.NotesText);
        }

        // One day of Bob at 10 an hour costs 80, so a total cost of 300 leaves 220 of fixed cost.
        [Fact]
        public void TotalCost_MovesTheFixedCost()
        {
            MPPFile file = NewProject();
            AddResource(file, "Bob", 10);
            Task task = Add(file, "A", "1d");
            // Field 49 puts Bob on the task, so the task now carries one day of Bob's cost.
            task.SetField(49, "Bob");

            task.SetField(5, "300");

            // The typed total stays as the task cost, and only the fixed cost is adjusted to make
            // up the difference.
            Assert.Equal(220M, task.FixedCost.Cost);
            Assert.Equal(300M, task.Cost.Cost);
        }

        [Fact]
        public void Agile_FlagSprintAndBoardStatus()
        {
            MPPFile file = NewProject();
            Task task = Add(file, "A");
            Task other = Add(file, "B");

            task.SetField(1408, "Yes");
            // A sprint is chosen by its title and stored by its UniqueId, so "Sprint 2" gives id
            // 2.
            task.SetField(1409, "Sprint 2");
            // Setting the board status to "Done" also sets the task to 100% complete, as the
            // percent assert shows.
            task.SetField(1407, "Done");
            // The link works the other way too: 100% complete makes the board status read "Done".
            other.SetField(32, "100");

            Assert.True(task.Agile.Bool);
            Assert.Equal(2, task.Sprint.UniqueId);
            Assert.Equal(4, task.BoardStatus.UniqueId);
            Assert.Equal(100M, task.PercentComplete.Percent);
            Assert.Equal("Done", other.GetTaskFieldText(1407, 0, file.Lang));

            // A title that no sprint or column has changes nothing.
            other.SetField(1409, "Sprint 1");
            other.SetField(1407, "Next up");
            // Both refusals return false. The sprint and status then keep the ids 1 and 2 that
            // were set just above.
            Assert.False(other.SetField(1409, "Sprint 9"));
            Assert.False(other.SetField(1407, "Nowhere"));
            Assert.Equal(1, other.Sprint.UniqueId);
            Assert.Equal(2, other.BoardStatus.UniqueId);
        }

        // Number1, Cost1, Start1, % Complete, and the words of constraint type, task type,
        // earned-value method and task mode.
        [Theory]
        [InlineData(87, "x1")]
        [InlineData(106, "abc")]
        [InlineData(52, "notadate")]
        [InlineData(32, "abc")]
        [InlineData(17, "Soon")]
        [InlineData(128, "Fixed")]
        [InlineData(1122, "Earned")]
        [InlineData(1280, "Manual")]
        public void IsFieldCorrect_RefusesTextTheFieldCannotTake(int field, string text)
        {
            Task task = Add(NewProject(), "A");
            // The text is taken before the edit so that a refused edit is compared with whatever
            // the field held at the start.
            string before = task.GetTaskFieldText(field, 0, task.ParentFile.Lang);

            Assert.False(task.SetField(field, text));
            Assert.Equal(before, task.GetTaskFieldText(field, 0, task.ParentFile.Lang));
        }

        [Fact]
        public void SubprojectRow_RefusesItsScheduleFields()
        {
            Task task = Add(NewProject(), "A");
            task.IsSubproject = true;

            // Once the row is a subproject, the duration field is refused, while the name on the
            // next line is still accepted.
            Assert.False(task.SetField(29, "3d"));
            Assert.True(task.SetField(14, "Sub"));
            Assert.Equal("Sub", task.Name);
        }

        [Fact]
        public void TaskSetFieldAction_TakesTheEditOver()
        {
            MPPFile file = NewProject();
            Task task = Add(file, "A");
            var seen = new List<(Task, int, string)>();
            // With TaskSetFieldAction set, SetField passes the edit to it and changes nothing
            // itself.
            file.TaskSetFieldAction = (t, f, v) => seen.Add((t, f, v));

            // SetField returns false here even though the action ran, and the action gets the
            // task, the field and the text exactly once.
            Assert.False(task.SetField(14, "B"));

            Assert.Equal("A", task.Name);
            Assert.Equal((task, 14, "B"), seen.Single());
        }

        [Fact]
        public void Undo_RestoresEachEditOnce()
        {
            MPPFile file = NewProject();
            Task task = Add(file, "A");
            task.SetField(51, "a");
            // Each SetField records its own undo action, so two undos are needed to go back to the
            // empty value.
            task.SetField(51, "b");

            file.undoManager.Undo();
            Assert.Equal("a", task.GetTaskFieldText(51, 0, file.Lang));
            file.undoManager.Undo();
            Assert.Equal("", task.GetTaskFieldText(51, 0, file.Lang));
        }

        [Fact]
        public void Undo_RestoresTheNotesWithTheirFormatting()
        {
            MPPFile file = NewProject();
            Task task = Add(file, "A");
            task.SetField(94, "{\\rtf1\\ansi {\\b Bold}}");
            task.SetField(94, "Plain");

            file.undoManager.Undo();

            // Undo brings back the earlier RTF string exactly, including its bold group, not a
            // plain-text copy of it.
            Assert.Equal("{\\rtf1\\ansi {\\b Bold}}", task.Notes);
        }

        [Fact]
        public void Undo_PutsBackTheConstraintAndTheSplits()
        {
            MPPFile file = NewProject();
            Task task = Add(file, "A", "2d");
            // Typing a start date adds a constraint. Undo must clear it back to As Soon As
            // Possible with no date and put the bar back at Mon 08:00 to Tue 17:00.
            task.SetField(35, "2027-01-06");
            file.undoManager.Undo();
            Assert.Equal((ConstraintTypeEnum.AS_SOON_AS_POSSIBLE, DateTime.MinValue), (task.ConstraintType.Type, task.ConstraintDate.Date));
            AssertDates(task, Jan(4, 8), Jan(5, 17));

            task.SetField(29, "3d");
            task.SetField(100, "2027-01-05 08:00");
            task.SetField(99, "2027-01-06 08:00");
            // The two edits that split the task are undone, but the 3d duration edit stays, so the
            // task runs Mon 08:00 to Wed 17:00 with no splits.
            file.undoManager.Undo();
            file.undoManager.Undo();
            Assert.Empty(task.Splits);
            AssertDates(task, Jan(4, 8), Jan(6, 17));
        }

        // A 3d; B 2d after A; C 1d; D 4d on Res1. Each edit, undone once for each action it
        // records, gives every task back: the other tasks an indent changes, the actual start and
        // board status of an actual finish, a duration a split changed, and "no sprint".
        [Fact]
        public void Undo_GivesEveryTaskBackAsItWas()
        {
            // Each entry holds a setup that is kept, the edit under test, and the number of undo
            // steps that edit records. For example, the split is made by two field edits, so it
            // needs two undos.
            var edits = new (Action<Task[]> Before, Action<Task[]> Edit, int Undos)[]
            {
                (t => { }, t => t[1].SetField(85, "2"), 1),
                (t => { }, t => t[2].SetField(42, "2027-01-05"), 1),
                (t => t[0].SetField(128, "Fixed Duration"), t => { t[0].SetField(100, "2027-01-05 08:00"); t[0].SetField(99, "2027-01-06 08:00"); }, 2),
                (t => t[2].SetField(1408, "Yes"), t => t[2].SetField(1409, "Sprint 2"), 1),
                (t => t[2].SetField(1408, "Yes"), t => t[2].SetField(1407, "Done"), 2),
            };
            // For every task, the text of each of these field ids goes into one snapshot, so a
            // change to any of them fails the comparison.
            int[] fields = { 0, 29, 35, 36, 41, 42, 47, 48, 49, 85, 1407, 1409 };
            foreach (var (before, edit, undos) in edits)
            {
                // Each edit gets its own new project, so one case cannot leave state behind for
                // the next.
                MPPFile file = NewProject();
                AddResource(file, "Res1");
                Task[] tasks = { Add(file, "A", "3d"), Add(file, "B", "2d"), Add(file, "C", "1d"), Add(file, "D", "4d") };
                tasks[1].SetField(47, "1");
                tasks[3].SetField(49, "Res1");
                before(tasks);
                Func<string> texts = () => string.Join("|", tasks.SelectMany(t => fields.Select(f => t.GetTaskFieldText(f, 0, file.Lang))));
                // The snapshot is taken after the setup runs, so only the edit itself has to be
                // undone.
                string expected = texts();

                edit(tasks);
                for (int i = 0; i < undos; i++)
                {
                    file.undoManager.Undo();
                }

                // The snapshot joins all four tasks field by field, so a change made to any other
                // task by the edit, such as an indent, must also be reversed.
                Assert.Equal(expected, texts());
            }
        }

        [Fact]
        public void EditThatThrows_IsUndone()
        {
            MPPFile file = NewProject();
            Add(file, "A");
            Task b = Add(file, "B");
            Task c = Add(file, "C");
            c.SetField(47, "1");

            // "2" is linked before "3" (C itself) throws.
            Assert.Throws<MPPPredecessorsException>(() => c.SetField(47, "2,3"));

            // After the throw, C still shows only its old link to 1. B has no successor, so the
            // link to 2 made before the failure was rolled back.
            Assert.Equal("1", c.GetTaskFieldText(47, 0, file.Lang));
            Assert.Equal("", b.GetTaskFieldText(48, 0, file.Lang));
            // The failed edit's own action is gone: the next undo takes back the link to 1.
            file.undoManager.Undo();
            // This single undo clears C's link, so the failed edit left no undo entry of its own.
            Assert.Equal("", c.GetTaskFieldText(47, 0, file.Lang));
        }

        [Fact]
        public void CloneTask_CopiesFields_AndGetTaskFieldTypeAnswers()
        {
            MPPFile file = NewProject();
            Add(file, "P");
            Task task = Add(file, "A");
            task.SetField(29, "3d");
            task.SetField(47, "1");
            task.SetField(51, "t");
            task.SetField(87, "7");
            task.SetField(482, "2027-01-05");
            // These field ids are compared between the source and the clone. They include the
            // name, the dates, a link, Text1, Number1 and the date typed into 482.
            int[] fields = { 14, 29, 35, 36, 47, 51, 87, 482 };

            Task clone = task.CloneTask();

            foreach (int field in fields)
            {
                Assert.Equal(task.GetTaskFieldText(field, 0, task.ParentFile.Lang), clone.GetTaskFieldText(field, 0, task.ParentFile.Lang));
            }
            // GetTaskFieldType maps field ids to value types. Field 54 gives plain object.
            Assert.Equal(typeof(string), clone.GetTaskFieldType(51));
            Assert.Equal(typeof(MPPNumber), clone.GetTaskFieldType(87));
            Assert.Equal(typeof(MPPDuration), clone.GetTaskFieldType(29));
            Assert.Equal(typeof(int), clone.GetTaskFieldType(23));
            Assert.Equal(typeof(object), clone.GetTaskFieldType(54));
            // The clone's values are its own: moving its start leaves the source's alone.
            clone.Start.Date = clone.Start.Date.AddDays(7);
            Assert.Equal("2027-01-05 08:00", task.GetTaskFieldText(35, 0, task.ParentFile.Lang));
            // So are its links.
            task.SetField(47, "");
            Assert.Equal("1", clone.GetTaskFieldText(47, 0, file.Lang));
            // The clone keeps its own predecessor entry, and that entry's ParentTask is the clone,
            // not the source.
            Assert.Same(clone, clone.Predecessors.Single().ParentTask);
        }

        /// <summary>
        /// Adds one task per text, named T0, T1 and so on, with Text1 set to that text, and returns
        /// them in the order added.
        /// </summary>
        private static List<Task> TasksWithText1(MPPFile file, params string[] texts)
        {
            return texts.Select((text, i) =>
            {
                Task task = Add(file, "T" + i);
                task.SetField(51, text);
                return task;
            }).ToList();
        }

        private static string Text1s(IEnumerable<Task> tasks)
        {
            // Tasks are joined with commas, so an empty Text1 shows up as two commas next to each
            // other.
            return string.Join(",", tasks.Select(t => t.GetTaskFieldText(51, 0, t.ParentFile.Lang)));
        }

        [Fact]
        public void FillForSelection_Down_RepeatsTheSources_AndUndoesAsOne()
        {
            MPPFile file = NewProject();
            List<Task> tasks = TasksWithText1(file, "a", "b", "", "", "");

            // The first two tasks are the sources and the last three are the targets. Down cycles
            // through the sources, so the targets get a, b, a.
            FillManager.FillForSelection(file.ActiveViewData, tasks.Take(2).ToList<object>(), tasks.Skip(2).ToList<object>(), new List<int> { 51 }, FillType.Down);
            Assert.Equal("a,b,a,b,a", Text1s(tasks));

            // A single undo restores all three targets, so the fill was recorded as one action.
            file.undoManager.Undo();
            Assert.Equal("a,b,,,", Text1s(tasks));
        }

        [Fact]
        public async System.Threading.Tasks.Task FillForSelection_FromNothing_ChangesNothing()
        {
            MPPFile file = NewProject();
            List<Task> tasks = TasksWithText1(file, "a", "b");

            // The fill runs on a worker thread with a five-second limit, so a fill with no sources
            // that never returns fails the test instead of hanging it. The targets must stay as
            // they were.
            await System.Threading.Tasks.Task.Run(() => FillManager.FillForSelection(file.ActiveViewData, new List<object>(), tasks.ToList<object>(), new List<int> { 51 }, FillType.Down)).WaitAsync(TimeSpan.FromSeconds(5));
            Assert.Equal("a,b", Text1s(tasks));
        }

        [Fact]
        public void FillForSelection_Up_FillsFromTheBottom()
        {
            MPPFile file = NewProject();
            List<Task> tasks = TasksWithText1(file, "", "", "", "x", "y");

            // Up fills from the bottom, starting with the last source and cycling: T2 gets y, T1
            // gets x and T0 gets y.
            FillManager.FillForSelection(file.ActiveViewData, tasks.Skip(3).ToList<object>(), tasks.Take(3).ToList<object>(), new List<int> { 51 }, FillType.Up);

            Assert.Equal("y,x,y,x,y", Text1s(tasks));
        }

        [Fact]
        public void FillForSelection_RenamesAResourceNameThatExists()
        {
            MPPFile file = NewProject();
            Resource[] resources = new[] { "Ann", "Bob", "Ann (1)" }.Select(name => AddResource(file, name)).ToArray();

            // Copying the name "Ann" onto Bob would repeat a name. Since "Ann (1)" is already
            // taken, the next free suffix is used.
            FillManager.FillForSelection(file.ActiveViewData, new List<object> { resources[0] }, new List<object> { resources[1] }, new List<int> { 1 }, FillType.Down);

            Assert.Equal("Ann (2)", resources[1].Name);
            // The name index AllResourcesMerged is updated as well, so the new name finds the
            // renamed resource.
            Assert.Same(resources[1], file.AllResourcesMerged["Ann (2)"]);
        }

        /// <summary>
        /// Builds the matrix from strings of '0' and '1'. The strings give the rows, and the first
        /// string's length gives the column count.
        /// </summary>
        private static BitMatrix Matrix(params string[] rows)
        {
            BitMatrix matrix = new BitMatrix(rows.Length, rows[0].Length);
            for (int row = 0; row < rows.Length; row++)
            {
                for (int col = 0; col < rows[row].Length; col++)
                {
                    matrix[row, col] = rows[row][col] == '1';
                }
            }
            return matrix;
        }

        [Fact]
        public void ValidatorBitMatrix_ReturnsColumnsOfAnEvenSelection()
        {
            // Rows 1 and 2 select the same columns, 1 and 3, so those columns are returned and the
            // empty row 0 is ignored.
            Assert.Equal(new List<int> { 1, 3 }, ValidatorBitMatrix.ValidateAndReturnColumns(Matrix("0000", "0101", "0101")));
            // A matrix with nothing selected is refused with a SelectionException.
            Assert.Throws<SelectionException>(() => ValidatorBitMatrix.ValidateAndReturnColumns(Matrix("000", "000")));
            // Rows that select different sets of columns are also refused.
            Assert.Throws<SelectionException>(() => ValidatorBitMatrix.ValidateAndReturnColumns(Matrix("110", "010")));
        }
    }
}
