using System;
using System.Globalization;

namespace ValdeTra.support.Validators
{
    /// <summary>
    /// A checked duration: a number and the unit labels to show it with.
    /// </summary>
    public class Duration
    {
        public float Value { get; }
        public DurationTimeUnits TimeUnits { get; }

        public Duration(float value, DurationTimeUnits timeUnits)
        {
            Value = value;
            TimeUnits = timeUnits;
        }

        /// <summary>
        /// The number in the current culture (the validators read it so) and its label, singular
        /// for 1, e.g. "2 weeks"; a number typed without a unit stands alone.
        /// </summary>
        public override string ToString()
        {
            string label = Math.Abs(Value) == 1 ? TimeUnits.Singular : TimeUnits.Plural;
            string number = Value.ToString(CultureInfo.CurrentCulture);
            return label == null ? number : number + " " + label;
        }
    }
}
