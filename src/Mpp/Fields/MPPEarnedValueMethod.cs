namespace ValdeTra.Mpp
{
    /// <summary>
    /// The earned-value method of a task. Its text is the display name, e.g. "Physical % Complete".
    /// </summary>
    public class MPPEarnedValueMethod : MPPField
    {
        public MPPEarnedValueMethodEnum EarnedValueMethod { get; set; }

        public MPPEarnedValueMethod(MPPFile file, string value) : base(file)
        {
            EarnedValueMethod = ParseWord<MPPEarnedValueMethodEnum>("kEarnedValue_", value);
        }

        internal override string ToText(Lang lang)
        {
            return lang.ValueForKey("kEarnedValue_" + EarnedValueMethod);
        }
    }
}
