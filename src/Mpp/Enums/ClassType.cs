namespace ValdeTra.Mpp
{
    /// <summary>
    /// Whether a field belongs to a task or a resource.
    /// </summary>
    public enum ClassType
    {
        TASK,
        RESOURCE
    }
}
