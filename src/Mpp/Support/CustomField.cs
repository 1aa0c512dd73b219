namespace ValdeTra.Mpp
{
    /// <summary>
    /// An enterprise custom field: its type and the values it takes.
    /// </summary>
    public class CustomField
    {
        public enum FieldType
        {
            Text,
            Number,
            Cost,
            Duration,
            Flag,
            Start,
            Finish,
            Date
        }

        public FieldType Type { get; set; }

        public bool InRange(object value)
        {
            throw new System.NotImplementedException();
        }
    }
}
