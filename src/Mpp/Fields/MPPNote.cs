/*
 * Stores a note as both RTF and plain text. Input starting with {\rtf is kept and converted to
 * text by MPPFile.RtfToText. Other input has its line breaks turned into \n and is escaped one
 * character at a time into a minimal RTF document.
 */
using System.Text;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A task note, kept as RTF and as plain text. RTF in is kept as it is; plain text in gets a
    /// minimal RTF document.
    /// </summary>
    public class MPPNote
    {
        public string RTFText { get; private set; }
        public string PlainText { get; private set; }

        public MPPNote(string value)
        {
            if (value != null && value.StartsWith("{\\rtf"))
            {
                RTFText = value;
                PlainText = MPPFile.RtfToText(value);
                return;
            }
            // Null becomes empty text, and empty text gets an empty RTF string rather than an
            // empty document.
            PlainText = value?.Replace("\r\n", "\n") ?? "";
            if (PlainText.Length == 0)
            {
                RTFText = "";
                return;
            }
            StringBuilder rtf = new StringBuilder("{\\rtf1\\ansi ");
            foreach (char c in PlainText)
            {
                // Backslash and braces are RTF control characters, so each gets a backslash in
                // front.
                if (c == '\\' || c == '{' || c == '}')
                {
                    rtf.Append('\\').Append(c);
                }
                else if (c == '\n')
                {
                    rtf.Append("\\par ");
                }
                else if (c == '\t')
                {
                    rtf.Append("\\tab ");
                }
                else if (c > 127)
                {
                    rtf.Append("\\u").Append((short)c).Append('?');
                }
                else
                {
                    rtf.Append(c);
                }
            }
            RTFText = rtf.Append('}').ToString();
        }
    }
}
