using System;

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

        public double getDuration(MPPTimeUnit unit)
        {
            throw new NotImplementedException();
        }
    }
}
