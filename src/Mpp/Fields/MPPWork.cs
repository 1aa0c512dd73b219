using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A work value: MppValue in tenths of a minute, Work in the units of Type. A material
    /// resource's work is a quantity labelled ResourceMaterialLabel.
    /// </summary>
    public class MPPWork : MPPField
    {
        public double MppValue { get; set; }
        public decimal Work { get; set; }
        public TimeUnitsEnum Type { get; set; }
        public string ResourceMaterialLabel { get; set; } = "";

        public MPPWork(MPPFile file, string value) : base(file)
        {
            throw new NotImplementedException();
        }

        public MPPWork(MPPFile file, TimeSpan span) : base(file)
        {
            throw new NotImplementedException();
        }

        public MPPWork(MPPFile file, MPPWork other) : base(file)
        {
            throw new NotImplementedException();
        }

        public MPPWork(MPPFile file, double mppValue, decimal work, TimeUnitsEnum type) : base(file)
        {
            MppValue = mppValue;
            Work = work;
            Type = type;
        }

        public TimeSpan Span()
        {
            throw new NotImplementedException();
        }

        public void ChangeUnits(TimeUnitsEnum units)
        {
            throw new NotImplementedException();
        }

        public override string ToString()
        {
            throw new NotImplementedException();
        }

        public static MPPWork operator +(MPPWork a, MPPWork b)
        {
            throw new NotImplementedException();
        }
    }
}
