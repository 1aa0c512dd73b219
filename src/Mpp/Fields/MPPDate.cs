using System;
using System.Globalization;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A date field. DateTime.MinValue means no date. Its text is "yyyy-MM-dd HH:mm" ("NA" for
    /// no date), which DateUtil.ParseDate and DateTime.TryParse read back in any culture.
    /// </summary>
    public class MPPDate : MPPField
    {
        public const string DefaultFormat = "yyyy-MM-dd HH:mm";

        public DateTime Date { get; set; }

        public MPPDate(MPPFile file, DateTime date) : base(file)
        {
            Date = date;
        }

        public long Ticks
        {
            get { return Date.Ticks; }
        }

        public static implicit operator DateTime(MPPDate date)
        {
            return date.Date;
        }

        internal override string ToText(Lang lang)
        {
            return Date == DateTime.MinValue ? "NA" : Date.ToString(DefaultFormat, CultureInfo.InvariantCulture);
        }
    }
}
