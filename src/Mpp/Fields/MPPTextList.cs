using System.Collections.Generic;
using System.Linq;
using ValdeTra.support.Validators;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A comma-separated list of names, such as a task's resource names "Ann,Bob[50%]" or
    /// "Steel[5 kg]", read back by ToString.
    /// </summary>
    public class MPPTextList
    {
        private readonly List<MPPTextItem> m_items = new List<MPPTextItem>();

        public MPPTextList()
        {
        }

        public MPPTextList(MPPFile file, string value)
        {
            foreach (string entry in (value ?? "").Split(','))
            {
                string text = entry.Trim();
                if (text.Length > 0)
                {
                    Add(Parse(file, text));
                }
            }
        }

        /// <summary>
        /// The entries by name, each with the file's resource of that name (null when unknown).
        /// </summary>
        public Dictionary<string, MPPTextItem> getItems(MPPFile file)
        {
            Dictionary<string, MPPTextItem> items = new Dictionary<string, MPPTextItem>();
            foreach (MPPTextItem item in m_items)
            {
                item.res = FindResource(file, item.name);
                items[item.name] = item;
            }
            return items;
        }

        public void AddNew(string name)
        {
            Add(new MPPTextItem { name = name, units = 100 });
        }

        public void Clear()
        {
            m_items.Clear();
        }

        public override string ToString()
        {
            return string.Join(",", m_items.Select(ItemText));
        }

        private void Add(MPPTextItem item)
        {
            // A name given twice keeps its first entry.
            if (!m_items.Any(other => other.name == item.name))
            {
                m_items.Add(item);
            }
        }

        private static Resource FindResource(MPPFile file, string name)
        {
            Resource res = null;
            file?.AllResourcesMerged.TryGetValue(name, out res);
            return res;
        }

        /// <summary>
        /// "Bob" is Bob full time (100), "Bob[50%]" half time; a label as in "Steel[5 kg]" makes an
        /// unknown name a material. Amounts of material and cost resources are kept times 100, so
        /// "Steel" alone is one unit.
        /// </summary>
        private static MPPTextItem Parse(MPPFile file, string text)
        {
            MPPTextItem item = new MPPTextItem { name = text, units = 100 };
            int open = text.LastIndexOf('[');
            string spec = null;
            if (open > 0 && text.EndsWith("]"))
            {
                item.name = text.Substring(0, open).Trim();
                spec = text.Substring(open + 1, text.Length - open - 2).Trim();
            }
            Resource res = FindResource(file, item.name);
            string label = spec == null ? "" : spec.TrimStart("0123456789.,".ToCharArray()).Trim();
            item.isWork = res != null ? res.Type.ResourceType == MPPResourceTypeEnum.WORK : label.Length == 0 || label == "%";
            // The "%" of a work entry is no material label.
            item.unitName = item.isWork ? "" : res != null ? res.MaterialLabel : label;
            if (spec != null)
            {
                Lang lang = file?.Lang ?? Lang.English;
                item.units = item.isWork
                    ? (decimal)new UnitsValidator(lang).GetValidatedUserInputForWork(spec)
                    : (decimal)new UnitsValidator(item.unitName, lang).GetValidatedUserInputForMaterial(spec) * 100;
            }
            return item;
        }

        private static string ItemText(MPPTextItem item)
        {
            if (item.units == 100 && string.IsNullOrEmpty(item.unitName))
            {
                return item.name;
            }
            if (item.isWork)
            {
                return item.name + "[" + MPPField.NumberText(item.units) + "%]";
            }
            string label = string.IsNullOrEmpty(item.unitName) ? "" : " " + item.unitName;
            return item.name + "[" + MPPField.NumberText(item.units / 100) + label + "]";
        }
    }
}
