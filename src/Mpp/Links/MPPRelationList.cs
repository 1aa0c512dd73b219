using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A task's predecessors or successors, read from and written as text such as "2,3SS+1d":
    /// comma-separated task IDs, each with an optional type (FS, SS, FF, SF) and lag.
    /// </summary>
    public class MPPRelationList : List<MPPRelation>
    {
        private static readonly Regex s_Item = new Regex(@"^\s*(\d+)\s*(FS|SS|FF|SF)?\s*([-+].*)?$", RegexOptions.IgnoreCase);
        private static readonly string[] s_Types = { "FS", "SS", "FF", "SF" };

        public MPPRelationList()
        {
        }

        public MPPRelationList(MPPFile file, string value) : this(file, value, null)
        {
        }

        /// <summary>
        /// Reads the text; a task named twice is linked once. An item that does not read, names
        /// no task or has a lag that does not read throws a FormatException.
        /// </summary>
        public MPPRelationList(MPPFile file, string value, object unused)
        {
            foreach (string item in (value ?? "").Split(',').Where(i => i.Trim().Length > 0))
            {
                Match match = s_Item.Match(item);
                int id;
                Task task = match.Success && int.TryParse(match.Groups[1].Value, out id) ? file.AllTasks.FirstOrDefault(t => t.ID == id && !t.IsNull) : null;
                MPPRelation relation = new MPPRelation(file) { RelTask = task };
                if (match.Groups[2].Success)
                {
                    relation.Type = (RelationEnum)Array.IndexOf(s_Types, match.Groups[2].Value.ToUpperInvariant());
                }
                if (match.Groups[3].Success)
                {
                    relation.Duration = new MPPDuration(file, match.Groups[3].Value, null);
                }
                if (task == null || !relation.Duration.correct)
                {
                    throw new FormatException(item);
                }
                if (!Contains(task))
                {
                    Add(relation);
                }
            }
        }

        public bool Contains(Task task)
        {
            return RelationForTask(task) != null;
        }

        public MPPRelation RelationForTask(Task task)
        {
            return this.FirstOrDefault(r => r.RelTask == task);
        }

        public void add(MPPRelation relation)
        {
            Add(relation);
        }

        public void remove(MPPRelation relation)
        {
            Remove(relation);
        }

        public void removeAll()
        {
            Clear();
        }

        /// <summary>
        /// A new list of copies of the links.
        /// </summary>
        public MPPRelationList GetListAsRelation()
        {
            MPPRelationList list = new MPPRelationList();
            // Swapping the ends twice gives a copy.
            list.AddRange(this.Select(r => r.GetAsSuccessor().GetAsSuccessor()));
            return list;
        }

        /// <summary>
        /// The text the list reads back from: "2,3SS,4FS+1 day,5FF-2 hours".
        /// </summary>
        public override string ToString()
        {
            return string.Join(",", this.Select(r =>
            {
                string text = r.RelTask.ID.ToString();
                if (r.Type != RelationEnum.FINISH_START || r.Duration.MppValue != 0)
                {
                    text += s_Types[(int)r.Type];
                }
                if (r.Duration.MppValue != 0)
                {
                    text += (r.Duration.MppValue > 0 ? "+" : "") + r.Duration;
                }
                return text;
            }));
        }
    }
}
