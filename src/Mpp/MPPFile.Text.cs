/*
 * Turns RTF markup into plain text in one left-to-right pass. RtfToText reads braces, escapes and
 * control words, keeping a stack that holds the skip state of each open group, and it sends each
 * character through AppendRtf, which drops the character while skipping. Skipping is set by \* or
 * by a destination word, and it lasts until the group's closing brace restores the state saved at
 * the matching opening brace.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Text conversions of the file.
    /// </summary>
    public partial class MPPFile
    {
        // Groups that hold no text of the document.
        private static readonly HashSet<string> s_RtfDestinations = new HashSet<string>
        {
            "fonttbl", "colortbl", "stylesheet", "info", "pict", "listtable", "listoverridetable", "header", "footer"
        };

        /// <summary>
        /// The plain text of an RTF document: control words and destination groups are skipped,
        /// \par and \line become "\n", \tab a tab, \'hh a Latin-1 character, \uN a Unicode one
        /// (its one fallback character skipped), \\ \{ \} the character.
        /// </summary>
        public static string RtfToText(string rtf)
        {
            StringBuilder text = new StringBuilder();
            Stack<bool> outerSkips = new Stack<bool>();
            bool skip = false;
            int i = 0;
            while (i < rtf.Length)
            {
                char c = rtf[i++];
                if (c == '{')
                {
                    outerSkips.Push(skip);
                }
                else if (c == '}')
                {
                    // A stray closing brace with nothing saved turns skipping off rather than
                    // throwing.
                    skip = outerSkips.Count > 0 && outerSkips.Pop();
                }
                else if (c != '\\')
                {
                    // Raw line breaks in RTF source are layout only; breaks in the text come from
                    // \par and \line.
                    if (!skip && c != '\r' && c != '\n')
                    {
                        text.Append(c);
                    }
                }
                else if (i < rtf.Length && !char.IsLetter(rtf[i]))
                {
                    char symbol = rtf[i++];
                    if (symbol == '*')
                    {
                        // \* marks an ignorable destination, so the rest of its group is dropped.
                        skip = true;
                    }
                    else if (symbol == '\'' && i + 2 <= rtf.Length)
                    {
                        // Two hex digits give a code below 256, e.g. \'e9 is 0xE9 = 233, taken
                        // directly as that Unicode character.
                        AppendRtf(text, skip, (char)int.Parse(rtf.Substring(i, 2), NumberStyles.HexNumber));
                        i += 2;
                    }
                    else if (symbol == '\\' || symbol == '{' || symbol == '}')
                    {
                        AppendRtf(text, skip, symbol);
                    }
                }
                else
                {
                    int start = i;
                    while (i < rtf.Length && char.IsLetter(rtf[i]))
                    {
                        i++;
                    }
                    string word = rtf.Substring(start, i - start);
                    start = i;
                    // A minus sign is taken only as the parameter's first character.
                    while (i < rtf.Length && (char.IsDigit(rtf[i]) || (i == start && rtf[i] == '-')))
                    {
                        i++;
                    }
                    int parameter;
                    int.TryParse(rtf.Substring(start, i - start), out parameter);
                    // One space after a control word ends it and is not text.
                    if (i < rtf.Length && rtf[i] == ' ')
                    {
                        i++;
                    }
                    if (word == "par" || word == "line")
                    {
                        AppendRtf(text, skip, '\n');
                    }
                    else if (word == "tab")
                    {
                        AppendRtf(text, skip, '\t');
                    }
                    else if (word == "u")
                    {
                        AppendRtf(text, skip, (char)(ushort)(short)parameter);
                        // The fallback counts as one \'hh escape of four characters when it starts
                        // with a backslash, and as one character otherwise.
                        i += (i < rtf.Length && rtf[i] == '\\') ? 4 : 1;
                    }
                    else if (s_RtfDestinations.Contains(word))
                    {
                        skip = true;
                    }
                }
            }
            return text.ToString();
        }

        private static void AppendRtf(StringBuilder text, bool skip, char c)
        {
            if (!skip)
            {
                text.Append(c);
            }
        }
    }
}
