namespace ValdeTra.Mpp
{
    /// <summary>
    /// A number field.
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
            throw new System.NotImplementedException();
        }
    }
}
