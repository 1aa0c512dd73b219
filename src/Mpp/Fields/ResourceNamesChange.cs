using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// The resource names of a task before and after an edit, and which entries were added,
    /// removed or changed their units.
    /// </summary>
    public class ResourceNamesChange
    {
        public Dictionary<string, MPPTextItem> oldItems = new Dictionary<string, MPPTextItem>();
        public Dictionary<string, MPPTextItem> newItems = new Dictionary<string, MPPTextItem>();

        public bool IsAdded(MPPTextItem item)
        {
            return !oldItems.ContainsKey(item.name);
        }

        public bool IsRemoved(MPPTextItem item)
        {
            return !newItems.ContainsKey(item.name);
        }

        public bool IsChanged(MPPTextItem item)
        {
            return oldItems.TryGetValue(item.name, out MPPTextItem old) && old.units != item.units;
        }
    }
}
