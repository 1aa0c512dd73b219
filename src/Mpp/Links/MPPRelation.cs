namespace ValdeTra.Mpp
{
    /// <summary>
    /// A link of ParentTask to RelTask: its type and its lag.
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
        }

        public MPPRelation GetAsSuccessor()
        {
            throw new System.NotImplementedException();
        }
    }
}
