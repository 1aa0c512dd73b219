namespace ValdeTra.Mpp
{
    /// <summary>
    /// The task type: fixed units, fixed duration or fixed work.
    /// Its text is the display name of the value, e.g. "Fixed Duration".
    /// </summary>
    public class MPPTaskType : MPPField
    {
        public MPPTaskTypeEnum TaskType { get; set; }

        public MPPTaskType(MPPFile file, MPPTaskTypeEnum taskType) : base(file)
        {
            TaskType = taskType;
        }

        public MPPTaskType(MPPFile file, string value) : base(file)
        {
            TaskType = ParseWord<MPPTaskTypeEnum>("kTaskType_", value);
        }

        internal override string ToText(Lang lang)
        {
            return lang.ValueForKey("kTaskType_" + TaskType);
        }
    }
}
