using System;
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Records each edit of a task field so that Undo() can restore it. An action keeps the
    /// field's text from before the edit, and undoing sets that text again the way a user would;
    /// the constraint and the splits, which such an edit may change on the way, are put back too.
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
            Task task = (Task)entity;
            // The notes' text is plain; their RTF, which SetField takes as it is, keeps the formatting.
            string text = field == Task.TASK_RTF_NOTES ? task.Notes : task.GetTaskFieldText(field, 0, task.ParentFile.Lang);
            m_Actions.Add(new UndoAction { Task = task, Field = field, BulkOperationGuid = bulkOperationGuid, Text = text,
                ConstraintType = task.ConstraintType.Type, ConstraintDate = task.ConstraintDate.Date, Splits = task.m_splits.Select(s => new Task.Split(s.fromStart, s.toFinish)).ToList() });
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
            MPPFile file = m_Actions[m_Actions.Count - 1].Task.ParentFile;
            bool paused = IsRegisteringPaused;
            IsRegisteringPaused = true;
            try
            {
                do
                {
                    UndoAction action = m_Actions[m_Actions.Count - 1];
                    m_Actions.RemoveAt(m_Actions.Count - 1);
                    action.Task.SetField(action.Field, action.Text, true, true, null, true);
                    action.Task.m_ConstraintType.Type = action.ConstraintType;
                    action.Task.m_ConstraintDate.Date = action.ConstraintDate;
                    action.Task.m_splits = action.Splits;
                    action.Task.UpdateSplits();
                }
                while (bulkOperationGuid.HasValue && m_Actions.Count > 0 && m_Actions[m_Actions.Count - 1].BulkOperationGuid == bulkOperationGuid);
                // Once, with every restored constraint and split in place.
                file.CalculateProject();
            }
            finally
            {
                IsRegisteringPaused = paused;
            }
        }

        private class UndoAction
        {
            public Task Task;
            public int Field;
            public Guid? BulkOperationGuid;
            public string Text;
            public ConstraintTypeEnum ConstraintType;
            public DateTime ConstraintDate;
            public List<Task.Split> Splits;
        }
    }
}
