using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A comma-separated list of names, such as a task's resource names "Ann,Bob[50%]".
    /// </summary>
    public class MPPTextList
    {
        public MPPTextList()
        {
        }

        public MPPTextList(MPPFile file, string value)
        {
            throw new System.NotImplementedException();
        }

        public Dictionary<string, MPPTextItem> getItems(MPPFile file)
        {
            throw new System.NotImplementedException();
        }

        public void AddNew(string name)
        {
            throw new System.NotImplementedException();
        }

        public void Clear()
        {
            throw new System.NotImplementedException();
        }
    }
}
