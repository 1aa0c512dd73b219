namespace ValdeTra.support.Validators
{
    /// <summary>
    /// The singular and plural label of a duration unit, e.g. "day" and "days".
    /// </summary>
    public class DurationTimeUnits
    {
        public string Singular { get; }
        public string Plural { get; }

        public DurationTimeUnits(string singular, string plural)
        {
            Singular = singular;
            Plural = plural;
        }
    }
}
