/*
 * Wraps a decimal cost that reads from and prints as invariant-culture text.
 */
namespace ValdeTra.Mpp
{
    /// <summary>
    /// A cost field. Its text is the invariant amount, e.g. "1200.5".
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
            // Text that does not parse gives 0 and sets correct to false.
            Cost = ParseNumber(value);
        }

        internal override string ToText(Lang lang)
        {
            return NumberText(Cost);
        }

        public static MPPCost operator -(MPPCost a, MPPCost b)
        {
            // The result keeps a's file, and b's file plays no part.
            return new MPPCost(a.m_file, a.Cost - b.Cost);
        }
    }
}
