namespace ValdeTra.Mpp
{
    /// <summary>
    /// A number field. Its text is the invariant number, e.g. "-2.5".
    /// </summary>
    public class MPPNumber : MPPField
    {
        public decimal Number { get; set; }

        public MPPNumber(MPPFile file, decimal number) : base(file)
        {
            Number = number;
        }

        public MPPNumber(MPPFile file, string value) : base(file)
        {
            Number = ParseNumber(value);
        }

        internal override string ToText(Lang lang)
        {
            return NumberText(Number);
        }
    }
}
