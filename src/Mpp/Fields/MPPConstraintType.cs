namespace ValdeTra.Mpp
{
    /// <summary>
    /// The constraint type of a task.
    /// Its text is the display name of the value, e.g. "Start No Earlier Than".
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
            Type = ParseWord<ConstraintTypeEnum>("kConstraint_", value);
        }

        internal override string ToText(Lang lang)
        {
            return lang.ValueForKey("kConstraint_" + Type);
        }
    }
}
