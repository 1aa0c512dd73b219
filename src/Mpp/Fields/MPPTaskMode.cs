namespace ValdeTra.Mpp
{
    /// <summary>
    /// Whether a task is scheduled automatically or by hand.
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
            throw new System.NotImplementedException();
        }
    }
}
