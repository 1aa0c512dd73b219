namespace ValdeTra.src.schedule.MultipleBaselines
{
    /// <summary>
    /// A baseline field that was set by hand: the baseline it belongs to (0 for Baseline, 1 to 10)
    /// and its field id.
    /// </summary>
    public class BaselineFieldPair
    {
        public int Baseline { get; set; }
        public int Field { get; set; }
    }
}
