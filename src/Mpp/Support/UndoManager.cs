using System;
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Records each edit of a field so that Undo() can restore it. An action keeps the field's
    /// text from before the edit, and undoing sets that text again the way a user would.
    /// </summary>
    public class UndoManager
    {
        private readonly List<UndoAction> m_Actions = new List<UndoAction>();

        public bool IsRegisteringPaused { get; set; }

        public void RegisterAction(UndoRedo.ActionType type, object entity, ClassType classType, int field, Guid? bulkOperationGuid)
        {
            if (IsRegisteringPaused)
            {
                return;
            }
            UndoAction action = new UndoAction { Entity = entity, ClassType = classType, Field = field, BulkOperationGuid = bulkOperationGuid };
            if (classType == ClassType.TASK)
            {
                Task task = (Task)entity;
                action.Text = task.GetTaskFieldText(field, 0, task.ParentFile.Lang);
            }
            else
            {
                Resource resource = (Resource)entity;
                action.Text = resource.GetResourceFieldText(field, 0, resource.ParentFile.Lang);
            }
            m_Actions.Add(action);
        }

        /// <summary>
        /// Restores the last action, or every last action of one bulk operation. The restoring
        /// edits are not recorded.
        /// </summary>
        public void Undo()
        {
            if (m_Actions.Count == 0)
            {
                return;
            }
            Guid? bulkOperationGuid = m_Actions[m_Actions.Count - 1].BulkOperationGuid;
            bool paused = IsRegisteringPaused;
            IsRegisteringPaused = true;
            try
            {
                do
                {
                    UndoAction action = m_Actions[m_Actions.Count - 1];
                    m_Actions.RemoveAt(m_Actions.Count - 1);
                    if (action.ClassType == ClassType.TASK)
                    {
                        ((Task)action.Entity).SetField(action.Field, action.Text, true, true, null, true);
                    }
                    else
                    {
                        ((Resource)action.Entity).SetField(action.Field, action.Text);
                    }
                }
                while (bulkOperationGuid.HasValue && m_Actions.Count > 0 && m_Actions[m_Actions.Count - 1].BulkOperationGuid == bulkOperationGuid);
            }
            finally
            {
                IsRegisteringPaused = paused;
            }
        }

        private class UndoAction
        {
            public object Entity;
            public ClassType ClassType;
            public int Field;
            public Guid? BulkOperationGuid;
            public string Text;
        }
    }
}
