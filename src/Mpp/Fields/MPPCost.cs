namespace ValdeTra.Mpp
{
    /// <summary>
    /// A cost field.
    /// </summary>
    public class MPPCost : MPPField
    {
        public decimal Cost { get; set; }

        public MPPCost(MPPFile file, decimal cost) : base(file)
        {
            Cost = cost;
        }

        public MPPCost(MPPFile file, string value) : base(file)
        {
            throw new System.NotImplementedException();
        }

        public static MPPCost operator -(MPPCost a, MPPCost b)
        {
            return new MPPCost(a.m_file, a.Cost - b.Cost);
        }
    }
}
