namespace ValdeTra.Mpp.Formatting
{
    /// <summary>
    /// The text shown at one position of a Gantt bar: the field it shows (-1: none).
    /// </summary>
    public class TextStyle
    {
        public int Field { get; set; } = -1;
    }
}
