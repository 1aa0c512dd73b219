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
    }
}
