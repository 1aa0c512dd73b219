namespace ValdeTra.Mpp
{
    /// <summary>
    /// A yes/no field.
    /// </summary>
    public class MPPBool : MPPField
    {
        public bool Bool { get; set; }

        public MPPBool(MPPFile file, bool value) : base(file)
        {
            Bool = value;
        }

        public MPPBool(MPPFile file, string value) : base(file)
        {
            throw new System.NotImplementedException();
        }

        public static implicit operator bool(MPPBool value)
        {
            return value.Bool;
        }
    }
}
