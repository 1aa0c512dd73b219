/*
 * A log entry saying that the task with the given unique id was split; its details name only that
 * id.
 */
namespace ValdeTra.support.UserActivity.Activities
{
    /// <summary>
    /// A task was split.
    /// </summary>
    public class SplitTaskActivity : UserActivityEntry
    {
        public SplitTaskActivity(string user) : base(user)
        {
        }

        public int TaskUniqueId { get; set; }

        public override string GetAction()
        {
            return "Split Task";
        }

        public override string GetDetails()
        {
            return "Task " + this.TaskUniqueId;
        }
    }
}
