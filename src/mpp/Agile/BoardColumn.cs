namespace ValdeTra.src.mpp.Agile
{
    /// <summary>
    /// A column of a task board, optionally tied to a percent complete.
    /// </summary>
    public class BoardColumn
    {
        public int UniqueId { get; set; }
        public string Title { get; set; }
        public int? PercentComplete { get; set; }

        public bool HasPercentComplete
        {
            get { return PercentComplete.HasValue; }
        }

        public override string ToString()
        {
            return Title ?? string.Empty;
        }
    }
}
