using System;
using ValdeTra.Mpp;

namespace ValdeTra.src.util
{
    public static class DateUtil
    {
        /// <summary>
        /// Reads a date typed by the user. A date alone takes the default start time, or the
        /// default finish time when it is a finish date.
        /// </summary>
        public static bool ParseDate(MPPFile file, string text, out DateTime date, bool isFinishDate)
        {
            throw new NotImplementedException();
        }
    }
}
