using System;

namespace ValdeTra.support.UserActivity.Activities
{
    /// <summary>
    /// One entry of the activity log: who did it, when, what and with which details.
    /// </summary>
    public abstract class UserActivityEntry
    {
        public string User { get; }
        public DateTime Time { get; }

        protected UserActivityEntry(string user)
        {
            User = user;
            Time = DateTime.Now;
        }

        public abstract string GetAction();

        public abstract string GetDetails();
    }
}
