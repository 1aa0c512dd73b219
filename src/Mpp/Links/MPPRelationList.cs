using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A task's predecessors or successors, read from and written as text such as "2,3SS+1d".
    /// </summary>
    public class MPPRelationList : List<MPPRelation>
    {
        public MPPRelationList()
        {
        }

        public MPPRelationList(MPPFile file, string value) : this(file, value, null)
        {
        }

        public MPPRelationList(MPPFile file, string value, object unused)
        {
            throw new System.NotImplementedException();
        }

        public bool Contains(Task task) { throw new System.NotImplementedException(); }
        public MPPRelation RelationForTask(Task task) { throw new System.NotImplementedException(); }
        public void add(MPPRelation relation) { throw new System.NotImplementedException(); }
        public void remove(MPPRelation relation) { throw new System.NotImplementedException(); }
        public void removeAll() { throw new System.NotImplementedException(); }
        public MPPRelationList GetListAsRelation() { throw new System.NotImplementedException(); }
        public override string ToString() { throw new System.NotImplementedException(); }
    }
}
