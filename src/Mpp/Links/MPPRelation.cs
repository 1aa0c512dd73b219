using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A link of ParentTask to RelTask: its type and its lag. In a predecessor list RelTask is
    /// the predecessor, in a successor list the successor; the type reads from predecessor to
    /// successor in both.
    /// </summary>
    public class MPPRelation
    {
        private readonly MPPFile m_file;

        public RelationEnum Type { get; set; } = RelationEnum.FINISH_START;
        public MPPDuration Duration { get; set; }
        public Task RelTask { get; set; }
        public Task ParentTask { get; set; }

        public MPPRelation(MPPFile file)
        {
            m_file = file;
            Duration = new MPPDuration(file, TimeSpan.Zero);
        }

        /// <summary>
        /// The same link as the other task holds it: owner and linked task swapped.
        /// </summary>
        public MPPRelation GetAsSuccessor()
        {
            return new MPPRelation(m_file) { Type = Type, Duration = Duration, RelTask = ParentTask, ParentTask = RelTask };
        }
    }
}
