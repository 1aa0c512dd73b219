namespace ValdeTra.Mpp
{
    /// <summary>
    /// The kinds of edits the undo manager records.
    /// </summary>
    public static class UndoRedo
    {
        public enum ActionType
        {
            Cell,
            TaskOutlineLevel
        }
    }
}
