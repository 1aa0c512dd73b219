using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A duration: MppValue in tenths of a minute (4800 = 8 h = 1 day), Duration in the units of
    /// Type.
    /// </summary>
    public class MPPDuration : MPPField
    {
        public double MppValue { get; set; }
        public decimal Duration { get; set; }
        public TimeUnitsEnum Type { get; set; }
        public bool Estimated { get; set; }

        public MPPDuration(MPPFile file, string value, object defaultUnits) : base(file)
        {
            throw new NotImplementedException();
        }

        public MPPDuration(MPPFile file, string value, bool elapsed) : base(file)
        {
            throw new NotImplementedException();
        }

        public MPPDuration(MPPFile file, TimeSpan span) : base(file)
        {
            throw new NotImplementedException();
        }

        public MPPDuration(MPPFile file, MPPDuration other) : base(file)
        {
            throw new NotImplementedException();
        }

        public MPPDuration(MPPFile file, int mppValue, int typeAsInt) : base(file)
        {
            throw new NotImplementedException();
        }

        public int TypeAsInt
        {
            get { return (int)Type; }
        }

        public bool IsElapsed()
        {
            throw new NotImplementedException();
        }

        public TimeSpan Span()
        {
            throw new NotImplementedException();
        }

        public void ChangeUnits(TimeUnitsEnum units)
        {
            throw new NotImplementedException();
        }

        public void Change(TimeSpan span)
        {
            throw new NotImplementedException();
        }

        public override string ToString()
        {
            throw new NotImplementedException();
        }

        public static MPPDuration operator +(MPPDuration a, MPPDuration b)
        {
            throw new NotImplementedException();
        }

        public static MPPDuration operator -(MPPDuration a, MPPDuration b)
        {
            throw new NotImplementedException();
        }
    }
}
