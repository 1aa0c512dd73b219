using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Records each edit of a field so that Undo() can restore it.
    /// </summary>
    public class UndoManager
    {
        public bool IsRegisteringPaused { get; set; }

        public void RegisterAction(UndoRedo.ActionType type, object entity, ClassType classType, int field, Guid? bulkOperationGuid)
        {
            throw new NotImplementedException();
        }

        public void Undo()
        {
            throw new NotImplementedException();
        }
    }
}
