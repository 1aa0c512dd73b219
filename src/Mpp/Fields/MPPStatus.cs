namespace ValdeTra.Mpp
{
    /// <summary>
    /// The status of a task against the status date.
    /// </summary>
    public class MPPStatus : MPPField
    {
        public MPPStatusEnum StatusType { get; set; }

        public MPPStatus(MPPFile file) : base(file)
        {
            StatusType = MPPStatusEnum.FUTURE_TASK;
        }
    }
}
