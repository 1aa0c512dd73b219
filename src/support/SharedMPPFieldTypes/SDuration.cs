/*
 * Holds a duration's raw value, shown amount, unit and estimated flag as plain properties, so it
 * can be serialized and rebuilt as an MPPDuration for a given file.
 */
using ValdeTra.Mpp;

namespace ValdeTra.support.SharedMPPFieldTypes
{
    /// <summary>
    /// The shared (JSON) form of a duration.
    /// </summary>
    public class SDuration
    {
        public double MppDuration { get; set; }
        public decimal Duration { get; set; }
        public TimeUnitsEnum Type { get; set; }
        public bool Estimated { get; set; }

        public SDuration()
        {
        }

        public SDuration(MPPDuration mppDuration)
        {
            MppDuration = mppDuration.MppValue;
            Duration = mppDuration.Duration;
            Type = mppDuration.Type;
            Estimated = mppDuration.Estimated;
        }

        public MPPDuration GetMPPDuration(MPPFile file)
        {
            // The unit goes to the constructor as its int value, and the other three values are
            // then set over what the constructor built from 0.
            return new MPPDuration(file, 0, (int)Type)
            {
                MppValue = MppDuration,
                Duration = Duration,
                Estimated = Estimated
            };
        }
    }
}
