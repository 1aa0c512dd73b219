namespace ValdeTra.Mpp
{
    /// <summary>
    /// Why a link was refused.
    /// </summary>
    public enum MPPPredecessorExceptionType
    {
        NONE_ERROR,
        DUPLICATE_DEPENDENCY,
        ITSELF_DEPENDENCY,
        SUMMARY_TO_SUBTASK_DEPENDENCY,
        SUMMARY_SF_FS_DEPENDENCY,
        CIRCULAR_DEPENDENCY
    }
}
