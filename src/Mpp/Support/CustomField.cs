using System.Collections.Generic;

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

        /// <summary>
        /// The values a text field is limited to; empty leaves it free.
        /// </summary>
        public List<string> Lookup { get; } = new List<string>();

        /// <summary>
        /// Whether the field takes the value: a text must be one of the lookup values when there
        /// are any. Typed values have checked their own range already.
        /// </summary>
        public bool InRange(object value)
        {
            string text = value as string;
            return text == null || Lookup.Count == 0 || Lookup.Contains(text);
        }
    }
}
