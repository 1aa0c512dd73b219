namespace ValdeTra.Mpp
{
    /// <summary>
    /// The value type a field holds.
    /// </summary>
    public enum MPPFieldType
    {
        Text,
        MPPNumber,
        MPPCost,
        MPPWork,
        MPPDuration,
        MPPDate,
        MPPPercent,
        MPPBool
    }
}
