/*
 * Holds one set of access credentials, a password plus a list of team-member emails, and answers
 * whether a given email or password matches them.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.support.RestrictProjectEditing.Model
{
    public class AccessDataModel
    {
        public string Password { get; set; }

        public List<string> TeamMemberEmails { get; set; } = new List<string>();

        public bool IsEmailInList(string email)
        {
            if (email == null) return false;
            // The email comparison ignores case, and a null email never matches.
            return TeamMemberEmails.Any(teamMemberEmail => teamMemberEmail.ToLowerInvariant() == email.ToLowerInvariant());
        }

        /// <summary>
        /// Whether password is the one set; with none set, no password matches.
        /// </summary>
        public bool MatchesPassword(string password)
        {
            return !string.IsNullOrEmpty(Password) && Password == password;
        }

        /// <summary>
        /// Empty means that neither a password nor any email is set.
        /// </summary>
        public bool IsEmpty => string.IsNullOrEmpty(Password) && TeamMemberEmails.Count == 0;
    }
}
