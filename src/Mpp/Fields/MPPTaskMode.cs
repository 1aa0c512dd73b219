namespace ValdeTra.Mpp
{
    /// <summary>
    /// Whether a task is scheduled automatically or by hand.
    /// Its text is the display name of the value, e.g. "Manually Scheduled".
    /// </summary>
    public class MPPTaskMode : MPPField
    {
        public MPPTaskModeEnum TaskMode { get; set; }

        public MPPTaskMode(MPPFile file, MPPTaskModeEnum taskMode) : base(file)
        {
            TaskMode = taskMode;
        }

        public MPPTaskMode(MPPFile file, string value) : base(file)
        {
            TaskMode = ParseWord<MPPTaskModeEnum>("kTaskMode_", value);
        }

        internal override string ToText(Lang lang)
        {
            return lang.ValueForKey("kTaskMode_" + TaskMode);
        }
    }
}
