namespace ValdeTra.Support.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Cuts the text to at most maxLength characters.
        /// </summary>
        public static string Truncate(this string value, int maxLength)
        {
            return value.Length <= maxLength ? value : value.Substring(0, maxLength);
        }
    }
}
