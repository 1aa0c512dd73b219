namespace ValdeTra.Mpp
{
    /// <summary>
    /// The units of a resource on an assignment, as a percent (100 = full time).
    /// </summary>
    public class MPPUnits : MPPField
    {
        public decimal Percent { get; set; }

        public MPPUnits(MPPFile file, decimal percent) : base(file)
        {
            Percent = percent;
        }
    }
}
