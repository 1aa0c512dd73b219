namespace ValdeTra.Mpp.Formatting
{
    /// <summary>
    /// The text shown at one position of a Gantt bar.
    /// </summary>
    public class TextStyle
    {
    }
}
