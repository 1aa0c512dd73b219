using System.Collections.Generic;
using ValdeTra.support.UserActivity.Activities;

namespace ValdeTra.support.UserActivity
{
    /// <summary>
    /// The activity log of a file: its entries in order, kept while enabled.
    /// </summary>
    public class UserActivityHistory
    {
        public bool Enable { get; set; }

        public List<UserActivityEntry> Entries { get; } = new List<UserActivityEntry>();

        public void Add(UserActivityEntry entry)
        {
            throw new System.NotImplementedException();
        }

        public void AddSetTaskFieldActivity(int taskUniqueId, int field, string oldValue, string newValue)
        {
            throw new System.NotImplementedException();
        }

        public void AddSplitTaskActivity(int taskUniqueId)
        {
            throw new System.NotImplementedException();
        }
    }
}
