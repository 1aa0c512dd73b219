namespace ValdeTra.Mpp.Formatting
{
    /// <summary>
    /// Where a text sits beside a Gantt bar; the index into a view's text styles.
    /// </summary>
    public enum TextPositions
    {
        TEXTPOS_LEFT,
        TEXTPOS_RIGHT,
        TEXTPOS_INSIDE,
        TEXTPOS_ABOVE,
        TEXTPOS_BELOW
    }
}
