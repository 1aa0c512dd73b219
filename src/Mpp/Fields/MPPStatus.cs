namespace ValdeTra.Mpp
{
    /// <summary>
    /// The status of a task against the status date. Its text is the display name, e.g. "Late".
    /// </summary>
    public class MPPStatus : MPPField
    {
        public MPPStatusEnum StatusType { get; set; }

        public MPPStatus(MPPFile file) : base(file)
        {
            StatusType = MPPStatusEnum.FUTURE_TASK;
        }

        internal override string ToText(Lang lang)
        {
            return lang.ValueForKey("kStatus_" + StatusType);
        }
    }
}
