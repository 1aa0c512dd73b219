// Stand-in for the host program's sign-in service: the host tells the library which user is
// signed in. No served package does this; the caller sets the e-mail.
namespace ValdeTra.src.support
{
    public static class CrossPlatformMethods
    {
        /// <summary>
        /// The e-mail of the signed-in user, as the host program has set it; null when nobody is
        /// signed in.
        /// </summary>
        public static string Email { get; set; }

        public static string GetEmail()
        {
            return Email;
        }
    }
}
