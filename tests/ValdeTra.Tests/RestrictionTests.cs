/*
 * Tests restricted project editing and the user-activity log through the file's RestrictionManager
 * and UserActivityHistory. Protect gives a file a project password and one task field group; each
 * test then sets the static CrossPlatformMethods.Email to act as the signed-in user and checks two
 * things: whether SetField returns true, and whether the value really changed. One test saves the
 * restrictions to a stream, rebuilds them with Build and installs the result as the file's
 * manager. The log tests show that entries appear only once Enable is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;
using ValdeTra.src.support;
using ValdeTra.support.RestrictProjectEditing;
using ValdeTra.support.RestrictProjectEditing.Model;
using ValdeTra.support.UserActivity;
using ValdeTra.support.UserActivity.Activities;
using Xunit;
using static ValdeTra.Tests.TestProject;

namespace ValdeTra.Tests
{
    // Every test that sets the static signed-in e-mail lives in this one class, so they never run
    // side by side; the e-mail is reset after each test.
    public class RestrictionTests : IDisposable
    {
        /// <summary>
        /// Field numbers passed to SetField. Name is 14, so the log detail in the activity test
        /// reads "field 14".
        /// </summary>
        private const int Name = 14;
        private const int Duration = 29;
        private const int Notes = 94;
        private const int ResourceNames = 49;

        /// <summary>
        /// xUnit creates a new instance for each test and calls Dispose after it, so the e-mail is
        /// cleared even when an assertion fails part-way.
        /// </summary>
        public void Dispose()
        {
            CrossPlatformMethods.Email = null;
        }

        // Project password "pw"; the group Name + Notes opens with "gpw" or for ann@example.com.
        private static void Protect(MPPFile file, bool editOnlyAssignedTask = false)
        {
            file.RestrictionManager.AllowEditFieldGroups.Add(new FieldGroupModel
            {
                GroupName = "Names",
                Type = ClassType.TASK,
                FieldList = new List<int> { Name, Notes },
                AccessDataModel = new AccessDataModel { Password = "gpw", TeamMemberEmails = { "ann@example.com" } },
                EditOnlyAssignedTask = editOnlyAssignedTask
            });
            file.RestrictionManager.ProtectProject(new AccessDataModel { Password = "pw", TeamMemberEmails = { "lead@example.com" } });
        }

        [Fact]
        public void ProtectedProject_RefusesEdit_UntilUnprotected()
        {
            MPPFile file = NewProject();
            Task a = Add(file, "A");
            Protect(file);

            Assert.False(a.SetField(Name, "B"));
            Assert.Equal("A", a.Name);
            // A wrong password leaves the project protected, so the edit after it is still
            // refused.
            Assert.False(file.RestrictionManager.UnprotectProject("wrong"));
            Assert.False(a.SetField(Name, "B"));

            Assert.True(file.RestrictionManager.UnprotectProject("pw"));
            Assert.True(a.SetField(Name, "B"));
            Assert.Equal("B", a.Name);

            // Protected by e-mails alone: no password opens it, nor a group without one.
            file.RestrictionManager.AllowEditFieldGroups.Add(new FieldGroupModel { Type = ClassType.TASK, FieldList = { Duration }, AccessDataModel = new AccessDataModel { TeamMemberEmails = { "ann@example.com" } } });
            file.RestrictionManager.ProtectProject(new AccessDataModel { TeamMemberEmails = { "lead@example.com" } });
            // This test sets no e-mail, so Ann's address on the new group cannot open Duration
            // either.
            Assert.False(file.RestrictionManager.UnlockTaskField(Duration, null));
            Assert.False(file.RestrictionManager.UnprotectProject(null));
            Assert.False(a.SetField(Name, "C"));
        }

        /// <summary>
        /// The upper-case row shows that e-mails match whatever their case. Duration lies outside
        /// Ann's group, Bob is in no group, and a null e-mail matches nothing.
        /// </summary>
        [Theory]
        [InlineData("ANN@example.com", Name, true)]
        [InlineData("ann@example.com", Duration, false)]
        [InlineData("bob@example.com", Name, false)]
        [InlineData(null, Name, false)]
        public void ProtectedProject_GroupEmail_AllowsOnlyItsFields(string email, int field, bool allowed)
        {
            MPPFile file = NewProject();
            Task a = Add(file, "A");
            Protect(file);
            CrossPlatformMethods.Email = email;

            Assert.Equal(allowed, a.SetField(field, field == Name ? "B" : "3d"));
            Assert.Equal(allowed ? "B" : "A", a.Name);
            // Add with no duration gives one day, and that day stays in every row because no row
            // is allowed to edit Duration.
            Assert.Equal(1M, a.Duration.Duration);
        }

        [Theory]
        [InlineData("ann@example.com", true)]
        [InlineData("bob@example.com", false)]
        public void ProtectedProject_ResourceGroupEmail_AllowsOnlyItsUsers(string email, bool allowed)
        {
            MPPFile file = NewProject();
            Resource ann = AddResource(file, "Ann");
            // This group covers resource field 1, the name, and stands apart from the task group
            // that Protect adds.
            file.RestrictionManager.AllowEditFieldGroups.Add(new FieldGroupModel
            {
                Type = ClassType.RESOURCE,
                FieldList = new List<int> { 1 },
                AccessDataModel = new AccessDataModel { TeamMemberEmails = { "ann@example.com" } }
            });
            Protect(file);
            CrossPlatformMethods.Email = email;

            // For Bob the rename is refused and the name stays "Ann".
            Assert.Equal(allowed, ann.SetField(1, "Zed"));
            Assert.Equal(allowed ? "Zed" : "Ann", ann.Name);
        }

        [Fact]
        public void UnlockedFieldGroup_AllowsItsFields_WrongPasswordUnlocksNothing()
        {
            MPPFile file = NewProject();
            Task a = Add(file, "A");
            Protect(file);
            ProjectRestrictionManager manager = file.RestrictionManager;

            // Neither password crosses over: the project password does not open the group's field,
            // and the group password does not open a field outside its group.
            Assert.False(manager.UnlockTaskField(Name, "pw"));
            Assert.False(manager.UnlockTaskField(Duration, "gpw"));
            Assert.False(a.SetField(Name, "B"));

            // Unlocking one field of the group opens the whole group, so Notes becomes editable as
            // well.
            Assert.True(manager.UnlockTaskField(Name, "gpw"));
            Assert.True(a.SetField(Name, "B"));
            Assert.True(a.SetField(Notes, "note"));
            // Duration is still locked, so it keeps its one day.
            Assert.False(a.SetField(Duration, "3d"));
            Assert.Equal("B", a.Name);
            Assert.Equal(1M, a.Duration.Duration);
        }

        [Fact]
        public void EditOnlyAssignedTask_AllowsOnlyTasksAssignedToTheUser()
        {
            MPPFile file = NewProject();
            Task a = Add(file, "A");
            Task b = Add(file, "B");
            // A gets two assignments and B gets none.
            a.SetField(ResourceNames, "Zed,Ann");
            a.ResourceAssignments.Single(ra => ra.ResourceName == "Ann").Resource.EmailAddress = "ann@example.com";
            // Zed carries no e-mail, so any match for A has to come from Ann's address.
            a.ResourceAssignments.Single(ra => ra.ResourceName == "Zed").Resource.EmailAddress = null;
            Protect(file, editOnlyAssignedTask: true);
            CrossPlatformMethods.Email = "ann@example.com";

            Assert.True(a.SetField(Name, "A2"));
            // Name is in Ann's group, yet B is refused because none of its resources has her
            // e-mail.
            Assert.False(b.SetField(Name, "B2"));
            Assert.Equal("A2", a.Name);
            Assert.Equal("B", b.Name);
        }

        [Fact]
        public void SavedRestriction_ReadsBackEqual()
        {
            MPPFile file = NewProject();
            Task a = Add(file, "A");
            Protect(file, editOnlyAssignedTask: true);
            // A non-ASCII address checks that e-mails survive the stream unchanged.
            file.RestrictionManager.ProjectAccessData.TeamMemberEmails.Add("zoë@example.com");

            // The restrictions are written to a memory stream and read back into a new manager for
            // the same file.
            ProjectRestrictionManager read = ProjectRestrictionManager.Build(file, file.RestrictionManager.ToMemoryStream());

            Assert.True(read.AreAnyRestriction);
            Assert.Equal("pw", read.ProjectAccessData.Password);
            Assert.Equal(new[] { "lead@example.com", "zoë@example.com" }, read.ProjectAccessData.TeamMemberEmails);
            FieldGroupModel group = Assert.Single(read.AllowEditFieldGroups);
            Assert.Equal("Names", group.GroupName);
            Assert.Equal(ClassType.TASK, group.Type);
            Assert.Equal(new[] { Name, Notes }, group.FieldList);
            Assert.Equal("gpw", group.AccessDataModel.Password);
            Assert.Equal(new[] { "ann@example.com" }, group.AccessDataModel.TeamMemberEmails);
            Assert.True(group.EditOnlyAssignedTask);

            // Installing the read-back manager shows that the restored protection takes effect,
            // not just that its values compare equal.
            file.RestrictionManager = read;
            Assert.False(a.SetField(Name, "B"));
            // Zoë's e-mail is on the project list, so it unprotects the project with no password.
            Assert.True(read.UnprotectProject(null, "zoë@example.com"));
            Assert.True(a.SetField(Name, "B"));
        }

        [Fact]
        public void ActivityLog_ListsFieldChangeAndSubproject_InOrder()
        {
            MPPFile file = NewProject();
            Task a = Add(file, "A");
            UserActivityHistory history = file.UserActivityHistory;
            CrossPlatformMethods.Email = "ann@example.com";

            // Logging is still disabled, so neither the field edit nor the direct Add produces an
            // entry, although the name does change to "Ignored".
            a.SetField(Name, "Ignored");
            history.Add(new InsertSubProjectActivity("ann@example.com") { Name = "Ignored", Location = "x" });
            Assert.Empty(history.Entries);

            history.Enable = true;
            a.SetField(Name, "Design");
            // Setting the same value twice still gives only one entry, since the collection
            // expects exactly two entries in all.
            a.SetField(Name, "Design");
            history.Add(new InsertSubProjectActivity("ann@example.com") { Name = "Sub", Location = "plans/sub.mpp" });

            Assert.Collection(history.Entries,
                e =>
                {
                    Assert.Equal("ann@example.com", e.User);
                    Assert.Equal("Edit Task Field", e.GetAction());
                    // The old value is "Ignored" because the unlogged edit before Enable still
                    // changed the name.
                    Assert.Equal("Task " + a.UniqueID + ", field 14: \"Ignored\" to \"Design\"", e.GetDetails());
                },
                e =>
                {
                    Assert.Equal("Insert Subproject", e.GetAction());
                    Assert.Equal("Sub from plans/sub.mpp", e.GetDetails());
                });
        }

        [Fact]
        public void ActivityLog_ListsSplit()
        {
            MPPFile file = NewProject();
            Task a = Add(file, "A", "3d");
            file.UserActivityHistory.Enable = true;

            // Split Mon-Wed at Tue 08:00 for one day.
            Assert.True(a.SetField(100, "2027-01-05 08:00"));
            Assert.True(a.SetField(99, "2027-01-06 08:00"));

            // OfType filters to split entries, and Assert.Single then requires that the pair of
            // field edits logs exactly one split.
            SplitTaskActivity split = Assert.Single(file.UserActivityHistory.Entries.OfType<SplitTaskActivity>());
            Assert.Equal("Split Task", split.GetAction());
            Assert.Equal("Task " + a.UniqueID, split.GetDetails());
        }
    }
}
