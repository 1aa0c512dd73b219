namespace ValdeTra.src.mpp.Agile
{
    /// <summary>
    /// A sprint of an agile project.
    /// </summary>
    public class Sprint
    {
        public int UniqueId { get; set; }
        public string Title { get; set; }
    }
}
