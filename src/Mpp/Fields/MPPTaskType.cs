namespace ValdeTra.Mpp
{
    /// <summary>
    /// The task type: fixed units, fixed duration or fixed work.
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
            throw new System.NotImplementedException();
        }
    }
}
