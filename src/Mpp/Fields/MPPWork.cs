using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A work value: MppValue in tenths of a minute, Work in the units of Type. Its text reads
    /// like a duration's ("16h", "2 days" = 16 hours); a bare number is hours. A material
    /// resource's work is a quantity labelled ResourceMaterialLabel ("5 kg").
    /// </summary>
    public class MPPWork : MPPField
    {
        public double MppValue { get; set; }
        public decimal Work { get; set; }
        public TimeUnitsEnum Type { get; set; }
        public string ResourceMaterialLabel { get; set; } = "";

        public MPPWork(MPPFile file, string value) : base(file)
        {
            TimeUnitsEnum type = TimeUnitsEnum.HOURS;
            decimal work;
            bool estimated;
            correct = MPPDuration.TryParse(file, value, ref type, out work, out estimated);
            MppValue = MPPDuration.FromUnits(work, type);
            // Held in hours whatever unit it is typed in: the callers compare and divide the Work
            // of different values (actual over planned work, remaining against work).
            ChangeUnits(TimeUnitsEnum.HOURS);
        }

        /// <summary>
        /// A span of work, shown in hours.
        /// </summary>
        public MPPWork(MPPFile file, TimeSpan span) : this(file, span.TotalMinutes * 10, 0M, TimeUnitsEnum.HOURS)
        {
            ChangeUnits(Type);
        }

        public MPPWork(MPPFile file, MPPWork other) : this(file, other.MppValue, other.Work, other.Type)
        {
            ResourceMaterialLabel = other.ResourceMaterialLabel;
            correct = other.correct;
        }

        public MPPWork(MPPFile file, double mppValue, decimal work, TimeUnitsEnum type) : base(file)
        {
            MppValue = mppValue;
            Work = work;
            Type = type;
        }

        public TimeSpan Span()
        {
            return TimeSpan.FromMinutes(MppValue / 10);
        }

        /// <summary>
        /// Shows the same amount in units.
        /// </summary>
        public void ChangeUnits(TimeUnitsEnum units)
        {
            Type = units;
            Work = MPPDuration.ToUnits(MppValue, units);
        }

        internal override string ToText(Lang lang)
        {
            if (!string.IsNullOrEmpty(ResourceMaterialLabel))
            {
                return NumberText(Work) + " " + ResourceMaterialLabel;
            }
            return MPPDuration.Text(m_file, lang, Work, Type);
        }

        public static MPPWork operator +(MPPWork a, MPPWork b)
        {
            MPPWork sum = new MPPWork(a.m_file, a.MppValue + b.MppValue, 0M, a.Type) { ResourceMaterialLabel = a.ResourceMaterialLabel };
            sum.ChangeUnits(a.Type);
            return sum;
        }
    }
}
