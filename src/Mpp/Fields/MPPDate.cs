using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A date field. DateTime.MinValue means no date.
    /// </summary>
    public class MPPDate : MPPField
    {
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

        public override string ToString()
        {
            throw new NotImplementedException();
        }
    }
}
