namespace ValdeTra.Mpp
{
    /// <summary>
    /// The kind of a resource.
    /// </summary>
    public enum MPPResourceTypeEnum
    {
        WORK,
        MATERIAL,
        COST
    }
}
