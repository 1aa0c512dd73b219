/*
 * Holds a yes/no value and converts it to and from text. Parsing trims the input and matches it,
 * ignoring case, against the table's kYes and kNo words and against true/false and yes/no. Output
 * uses the table word of the Lang it is given.
 */
using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A yes/no field. Its text is the table's Yes/No; true/false and yes/no read too.
    /// </summary>
    public class MPPBool : MPPField
    {
        public bool Bool { get; set; }

        public MPPBool(MPPFile file, bool value) : base(file)
        {
            Bool = value;
        }

        public MPPBool(MPPFile file, string value) : base(file)
        {
            string text = value?.Trim();
            if (IsWord(text, FileLang.ValueForKey("kYes"), "true", "yes"))
            {
                Bool = true;
            }
            else if (!IsWord(text, FileLang.ValueForKey("kNo"), "false", "no"))
            {
                // Null or unmatched text leaves Bool at its default false, and only correct tells
                // it apart from a real "no".
                correct = false;
            }
        }

        private static bool IsWord(string text, params string[] words)
        {
            return Array.Exists(words, word => string.Equals(text, word, StringComparison.OrdinalIgnoreCase));
        }

        internal override string ToText(Lang lang)
        {
            return lang.ValueForKey(Bool ? "kYes" : "kNo");
        }

        public static implicit operator bool(MPPBool value)
        {
            return value.Bool;
        }
    }
}
