using System;
using System.Globalization;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// The base of the typed values a field holds. A value built from text that does not parse
    /// has correct == false; one outside its range has inrange == false. A value without a file
    /// uses the English table and the default edit options.
    /// </summary>
    public abstract class MPPField
    {
        protected MPPFile m_file;
        public bool correct = true;
        public bool inrange = true;

        protected MPPField(MPPFile file)
        {
            m_file = file;
        }

        protected Lang FileLang
        {
            get { return m_file?.Lang ?? Lang.English; }
        }

        /// <summary>
        /// A value of its own with the same contents.
        /// </summary>
        internal MPPField Copy()
        {
            return (MPPField)MemberwiseClone();
        }

        public override string ToString()
        {
            return ToText(FileLang);
        }

        /// <summary>
        /// The value as text in the words of lang; the type's text constructor reads it back.
        /// </summary>
        internal virtual string ToText(Lang lang)
        {
            return base.ToString();
        }

        /// <summary>
        /// An invariant number such as "-1200.50"; text that is no number sets correct to false.
        /// </summary>
        protected decimal ParseNumber(string text)
        {
            decimal number;
            if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
            {
                return number;
            }
            correct = false;
            return 0M;
        }

        /// <summary>
        /// A number as invariant text without trailing zeros, e.g. "1.5".
        /// </summary>
        internal static string NumberText(decimal number)
        {
            return number.ToString("0.############################", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The enum value whose word (key prefix + value name) is text; none sets correct to false.
        /// </summary>
        protected T ParseWord<T>(string prefix, string text) where T : struct, Enum
        {
            foreach (T value in Enum.GetValues<T>())
            {
                if (string.Equals(text?.Trim(), FileLang.ValueForKey(prefix + value), StringComparison.OrdinalIgnoreCase))
                {
                    return value;
                }
            }
            correct = false;
            return default(T);
        }
    }
}
