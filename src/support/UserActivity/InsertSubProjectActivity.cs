/*
 * Records a user's insertion of a subproject as an activity entry, with a fixed action label and
 * details built from the Name and Location properties.
 */
using ValdeTra.support.UserActivity.Activities;

namespace ValdeTra.support.UserActivity
{
    public class InsertSubProjectActivity : UserActivityEntry
    {
        public InsertSubProjectActivity(string user) : base(user)
        {
        }

        public string Name { get; set; }

        public string Location { get; set; }

        public override string GetAction()
        {
            return "Insert Subproject";
        }

        public override string GetDetails()
        {
            // A null Name or Location concatenates as empty text, so Name "A" with no Location
            // gives "A from ".
            return this.Name + " from " + this.Location;
        }
    }
}
