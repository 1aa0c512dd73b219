namespace ValdeTra.Mpp
{
    /// <summary>
    /// The earned-value method of a task.
    /// </summary>
    public class MPPEarnedValueMethod : MPPField
    {
        public MPPEarnedValueMethodEnum EarnedValueMethod { get; set; }

        public MPPEarnedValueMethod(MPPFile file, string value) : base(file)
        {
            throw new System.NotImplementedException();
        }
    }
}
