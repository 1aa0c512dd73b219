namespace ValdeTra.Mpp
{
    /// <summary>
    /// A percent field, 0 to 100 when in range.
    /// </summary>
    public class MPPPercent : MPPField
    {
        public decimal Percent { get; set; }

        public bool HasValue { get; set; } = true;

        public MPPPercent(MPPFile file, decimal percent) : base(file)
        {
            Percent = percent;
        }

        public MPPPercent(MPPFile file, string value) : base(file)
        {
            throw new System.NotImplementedException();
        }

        public bool IsCompleted
        {
            get { return Percent >= 100; }
        }

        public static bool operator ==(MPPPercent a, int b)
        {
            return a.Percent == b;
        }

        public static bool operator !=(MPPPercent a, int b)
        {
            return a.Percent != b;
        }

        public static explicit operator int(MPPPercent value)
        {
            return (int)value.Percent;
        }
    }
}
