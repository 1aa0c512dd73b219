namespace ValdeTra.Mpp
{
    /// <summary>
    /// The constraint type of a task.
    /// </summary>
    public class MPPConstraintType : MPPField
    {
        public ConstraintTypeEnum Type { get; set; }

        public MPPConstraintType(MPPFile file, ConstraintTypeEnum type) : base(file)
        {
            Type = type;
        }

        public MPPConstraintType(MPPFile file, string value) : base(file)
        {
            throw new System.NotImplementedException();
        }
    }
}
