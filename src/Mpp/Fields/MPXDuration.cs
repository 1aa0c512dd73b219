namespace ValdeTra.Mpp
{
    /// <summary>
    /// A length of working time in minutes.
    /// </summary>
    public class MPXDuration
    {
        public double Duration { get; set; }

        public MPXDuration(double minutes)
        {
            Duration = minutes;
        }

        /// <summary>
        /// The length in unit (a day is 8 h, a week 5 days, a month 20 days).
        /// </summary>
        public double getDuration(MPPTimeUnit unit)
        {
            // MPPTimeUnit lists the working units in TimeUnitsEnum's order.
            return Duration * 10 / MPPDuration.TenthsPerUnit[(int)unit];
        }
    }
}
