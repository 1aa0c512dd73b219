namespace ValdeTra.support.UserActivity.Activities
{
    /// <summary>
    /// A task field changed: the task, the field id and the field's text before and after.
    /// </summary>
    public class SetTaskFieldActivity : UserActivityEntry
    {
        public SetTaskFieldActivity(string user) : base(user)
        {
        }

        public int TaskUniqueId { get; set; }

        public int Field { get; set; }

        public string OldValue { get; set; }

        public string NewValue { get; set; }

        public override string GetAction()
        {
            return "Edit Task Field";
        }

        public override string GetDetails()
        {
            return "Task " + this.TaskUniqueId + ", field " + this.Field + ": \"" + this.OldValue + "\" to \"" + this.NewValue + "\"";
        }
    }
}
