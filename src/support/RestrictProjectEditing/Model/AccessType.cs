namespace ValdeTra.support.RestrictProjectEditing.Model
{
    /// <summary>
    /// Whether a field may be edited: allowed, after a password, or not at all.
    /// </summary>
    public enum AccessType
    {
        Allowed,
        Password,
        Restricted
    }
}
