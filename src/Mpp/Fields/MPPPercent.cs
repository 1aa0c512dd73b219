/*
 * Holds a percentage as a decimal. Parsing trims spaces and a trailing %, so "50%" and "50" both
 * read as 50. Values outside 0 to 100 are kept but set inrange to false.
 */
namespace ValdeTra.Mpp
{
    /// <summary>
    /// A percent field, 0 to 100 when in range. Its text is e.g. "50%"; "50" reads too.
    /// </summary>
    public class MPPPercent : MPPField
    {
        public decimal Percent { get; set; }

        public bool HasValue { get; set; } = true;

        public MPPPercent(MPPFile file, decimal percent) : base(file)
        {
            Percent = percent;
        }

        public MPPPercent(MPPFile file, string value) : base(file)
        {
            // Unparseable text, including null, gives 0 and sets correct to false.
            Percent = ParseNumber(value?.Trim().TrimEnd('%'));
            inrange = Percent >= 0 && Percent <= 100;
        }

        internal override string ToText(Lang lang)
        {
            return NumberText(Percent) + "%";
        }

        /// <summary>
        /// Any value at or above 100 counts as complete, including out-of-range ones.
        /// </summary>
        public bool IsCompleted
        {
            get { return Percent >= 100; }
        }

        /// <summary>
        /// The comparison is exact against the decimal, so 49.5 == 50 is false.
        /// </summary>
        public static bool operator ==(MPPPercent a, int b)
        {
            return a.Percent == b;
        }

        public static bool operator !=(MPPPercent a, int b)
        {
            return a.Percent != b;
        }

        public static explicit operator int(MPPPercent value)
        {
            // The cast truncates toward zero, so 99.9 becomes 99.
            return (int)value.Percent;
        }
    }
}
