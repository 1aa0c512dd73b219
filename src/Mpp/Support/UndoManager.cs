using System;
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Records each edit of a task field so that Undo() can restore it. An action keeps the
    /// field's text from before the edit, and undoing sets that text again the way a user would;
    /// the values and splits that such an edit may change on the way, the edited task's or, for an
    /// outline change, every task's, are put back too.
    /// </summary>
    public class UndoManager
    {
        private readonly List<UndoAction> m_Actions = new List<UndoAction>();

        // Every task value that MPPFields holds, up to the agile fields, but the notes: their plain
        // text would lose the formatting that the retyped RTF keeps.
        private static readonly int[] s_Fields = Enumerable.Range(0, 1410).Where(f => f != Task.TASK_RTF_NOTES).ToArray();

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
            IEnumerable<Task> kept = type == UndoRedo.ActionType.TaskOutlineLevel ? task.ParentFile.AllTasks : new[] { task };
            m_Actions.Add(new UndoAction { Task = task, Field = field, BulkOperationGuid = bulkOperationGuid, Text = text,
                Kept = kept.ToDictionary(t => t, t => (s_Fields.ToDictionary(f => f, f => Copy(MPPFields.GetTaskPropertyValue(f, t))), t.m_splits.Select(s => new Task.Split(s.fromStart, s.toFinish)).ToList())) });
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
                    foreach (KeyValuePair<Task, (Dictionary<int, object> Values, List<Task.Split> Splits)> kept in action.Kept)
                    {
                        foreach (KeyValuePair<int, object> value in kept.Value.Values)
                        {
                            MPPFields.SetTaskPropertyValue(value.Key, kept.Key, value.Value);
                        }
                        kept.Key.m_splits = kept.Value.Splits;
                        kept.Key.UpdateSplits();
                    }
                }
                while (bulkOperationGuid.HasValue && m_Actions.Count > 0 && m_Actions[m_Actions.Count - 1].BulkOperationGuid == bulkOperationGuid);
                // Once, with every restored value and split in place.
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
            public Dictionary<Task, (Dictionary<int, object> Values, List<Task.Split> Splits)> Kept;
        }

        // A value of its own: edits change some values in place.
        private static object Copy(object value)
        {
            return value is MPPRelationList links ? links.GetListAsRelation() : value is MPPField typed ? typed.Copy() : value;
        }
    }
}
