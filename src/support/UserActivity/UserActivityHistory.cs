/*
 * Collects activity entries in the order they are added, but only while Enable is true. The two
 * helpers build a set-field or split entry stamped with the signed-in user's e-mail and pass it
 * through Add, so the same switch governs them.
 */
using System.Collections.Generic;
using ValdeTra.src.support;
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
            // An entry offered while Enable is false is dropped, not kept for later.
            if (Enable)
            {
                Entries.Add(entry);
            }
        }

        public void AddSetTaskFieldActivity(int taskUniqueId, int field, string oldValue, string newValue)
        {
            Add(new SetTaskFieldActivity(CrossPlatformMethods.GetEmail())
            {
                TaskUniqueId = taskUniqueId,
                Field = field,
                OldValue = oldValue,
                NewValue = newValue
            });
        }

        public void AddSplitTaskActivity(int taskUniqueId)
        {
            Add(new SplitTaskActivity(CrossPlatformMethods.GetEmail()) { TaskUniqueId = taskUniqueId });
        }
    }
}
