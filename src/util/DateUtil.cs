using System;
using ValdeTra.Mpp;

namespace ValdeTra.src.util
{
    /// <summary>
    /// Reading of dates the user types.
    /// </summary>
    public static class DateUtil
    {
        private static readonly MPPFile.DateTimeSettingsData s_DefaultSettings = new MPPFile.DateTimeSettingsData();

        /// <summary>
        /// Reads a date typed by the user, in the current culture (MPPDate's "yyyy-MM-dd HH:mm"
        /// reads in all). A date alone (no ':' of a time of day) takes the default start time, or
        /// the default finish time when it is a finish date. Text that is no date gives false.
        /// </summary>
        public static bool ParseDate(MPPFile file, string text, out DateTime date, bool isFinishDate)
        {
            if (!DateTime.TryParse(text, out date))
            {
                return false;
            }
            if (text.IndexOf(':') < 0)
            {
                MPPFile.DateTimeSettingsData settings = file?.DateTimeSettings ?? s_DefaultSettings;
                date = date.Date + (isFinishDate ? settings.DefaultFinishTimeAsDate : settings.DefaultStartTimeAsDate).TimeOfDay;
            }
            return true;
        }
    }
}
