using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A duration: MppValue in tenths of a minute (4800 = 8 h = 1 day), Duration in the units of
    /// Type. Its text is a number and a unit label of the table, e.g. "3 days", "1 day?"
    /// (estimated), "2 edays" (elapsed); every label form reads ("3d", "3 dys", "2ed", "-1.5 wks").
    /// </summary>
    public class MPPDuration : MPPField
    {
        // Tenths of a minute per unit, in TimeUnitsEnum order: a day is 8 h, a week 5 days, a
        // month 20 days; elapsed units are clock time (a day 24 h, a month 30 days).
        internal static readonly double[] TenthsPerUnit = { 10, 600, 4800, 24000, 96000, 10, 600, 14400, 100800, 432000 };
        private static readonly string[] s_LabelKeys = { "Min", "Hr", "Day", "Wk", "Mon" };
        private static readonly Regex s_Text = new Regex(@"^\s*([-+]?(?:\d+\.?\d*|\.\d+))\s*([^\d\s?]*)\s*(\?)?\s*$");
        private static readonly MPPFile.EditOptions s_DefaultEdit = new MPPFile.EditOptions();

        public double MppValue { get; set; }
        public decimal Duration { get; set; }
        public TimeUnitsEnum Type { get; set; }
        public bool Estimated { get; set; }

        /// <summary>
        /// Reads text; a bare number is in defaultUnits (a TimeUnitsEnum), in days when null.
        /// </summary>
        public MPPDuration(MPPFile file, string value, object defaultUnits) : base(file)
        {
            TimeUnitsEnum type = (defaultUnits as TimeUnitsEnum?) ?? TimeUnitsEnum.DAYS;
            decimal duration;
            bool estimated;
            correct = TryParse(file, value, ref type, out duration, out estimated);
            Type = type;
            Duration = duration;
            MppValue = FromUnits(duration, type);
            Estimated = estimated;
        }

        /// <summary>
        /// Reads text whose bare number is in elapsed days when elapsed (the leveling delay's
        /// unit), else in days.
        /// </summary>
        public MPPDuration(MPPFile file, string value, bool elapsed)
            : this(file, value, elapsed ? (object)TimeUnitsEnum.ELAPSED_DAYS : null)
        {
        }

        /// <summary>
        /// A span of working time, shown in days.
        /// </summary>
        public MPPDuration(MPPFile file, TimeSpan span) : this(file, span.TotalMinutes * 10, TimeUnitsEnum.DAYS)
        {
        }

        public MPPDuration(MPPFile file, MPPDuration other) : base(file)
        {
            MppValue = other.MppValue;
            Duration = other.Duration;
            Type = other.Type;
            Estimated = other.Estimated;
            correct = other.correct;
            inrange = other.inrange;
        }

        public MPPDuration(MPPFile file, int mppValue, int typeAsInt) : this(file, mppValue, (TimeUnitsEnum)typeAsInt)
        {
        }

        private MPPDuration(MPPFile file, double mppValue, TimeUnitsEnum type) : base(file)
        {
            MppValue = mppValue;
            ChangeUnits(type);
        }

        public int TypeAsInt
        {
            get { return (int)Type; }
        }

        public bool IsElapsed()
        {
            return Type >= TimeUnitsEnum.ELAPSED_MINUTES;
        }

        public TimeSpan Span()
        {
            return TimeSpan.FromMinutes(MppValue / 10);
        }

        /// <summary>
        /// Shows the same length in units.
        /// </summary>
        public void ChangeUnits(TimeUnitsEnum units)
        {
            Type = units;
            Duration = ToUnits(MppValue, units);
        }

        /// <summary>
        /// Lengthens the duration by span (shortens it when span is negative), keeping its units.
        /// </summary>
        public void Change(TimeSpan span)
        {
            MppValue += span.TotalMinutes * 10;
            ChangeUnits(Type);
        }

        internal override string ToText(Lang lang)
        {
            return Text(m_file, lang, Duration, Type) + (Estimated ? "?" : "");
        }

        public static MPPDuration operator +(MPPDuration a, MPPDuration b)
        {
            return new MPPDuration(a.m_file, a.MppValue + b.MppValue, a.Type) { Estimated = a.Estimated };
        }

        public static MPPDuration operator -(MPPDuration a, MPPDuration b)
        {
            return new MPPDuration(a.m_file, a.MppValue - b.MppValue, a.Type) { Estimated = a.Estimated };
        }

        /// <summary>
        /// mppValue (tenths of a minute) counted in units.
        /// </summary>
        internal static decimal ToUnits(double mppValue, TimeUnitsEnum units)
        {
            return (decimal)mppValue / (decimal)TenthsPerUnit[(int)units];
        }

        /// <summary>
        /// value in units as tenths of a minute, rounded so that a length printed with all its
        /// digits (a third of a day, "0.3333333333333333333333333333 days") reads back the same.
        /// </summary>
        internal static double FromUnits(decimal value, TimeUnitsEnum units)
        {
            return (double)Math.Round(value * (decimal)TenthsPerUnit[(int)units], 10);
        }

        /// <summary>
        /// Reads "number[unit][?]" with the unit labels of the file's table; a bare number keeps
        /// type. Text that does not read gives false and a value of 0.
        /// </summary>
        internal static bool TryParse(MPPFile file, string text, ref TimeUnitsEnum type, out decimal value, out bool estimated)
        {
            Match match = s_Text.Match(text ?? "");
            estimated = match.Groups[3].Success;
            if (!match.Success || !decimal.TryParse(match.Groups[1].Value, NumberStyles.Number, CultureInfo.InvariantCulture, out value))
            {
                value = 0M;
                return false;
            }
            string label = match.Groups[2].Value;
            if (label.Length == 0)
            {
                return true;
            }
            Lang lang = file?.Lang ?? Lang.English;
            for (TimeUnitsEnum unit = TimeUnitsEnum.MINUTES; unit <= TimeUnitsEnum.ELAPSED_MONTHS; unit++)
            {
                for (int style = 0; style <= 2; style++)
                {
                    if (string.Equals(label, Label(lang, unit, style, false), StringComparison.OrdinalIgnoreCase)
                        || string.Equals(label, Label(lang, unit, style, true), StringComparison.OrdinalIgnoreCase))
                    {
                        type = unit;
                        return true;
                    }
                }
            }
            value = 0M;
            return false;
        }

        /// <summary>
        /// value and its unit label in the form the file's edit options pick, e.g. "3 days".
        /// </summary>
        internal static string Text(MPPFile file, Lang lang, decimal value, TimeUnitsEnum type)
        {
            MPPFile.EditOptions edit = file?.Options.Edit ?? s_DefaultEdit;
            int[] styles = { edit.TimeUnits_Minutes, edit.TimeUnits_Hours, edit.TimeUnits_Days, edit.TimeUnits_Weeks, edit.TimeUnits_Months };
            return NumberText(value) + " " + Label(lang, type, styles[(int)type % 5], Math.Abs(value) != 1M);
        }

        // The table holds labels for the working units and for elapsed days; the other elapsed
        // units are "e" and the working label ("eh", "ew").
        private static string Label(Lang lang, TimeUnitsEnum unit, int style, bool plural)
        {
            string key = s_LabelKeys[(int)unit % 5] + (plural ? "s" : "");
            if (unit == TimeUnitsEnum.ELAPSED_DAYS)
            {
                return lang.ValueForKey("kDate_" + style + "_E" + key);
            }
            return (unit > TimeUnitsEnum.MONTHS ? "e" : "") + lang.ValueForKey("kDate_" + style + "_" + key);
        }
    }
}
