using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.src.support;
using ValdeTra.support.RestrictProjectEditing.Model;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A resource of a project: a person or machine (work), a material or a cost. The file holds
    /// it by name in AllResourcesMerged.
    /// </summary>
    public class Resource
    {
        internal const int FIELD_NAME = 1;
        internal const int FIELD_INITIALS = 2;
        internal const int FIELD_GROUP = 3;
        internal const int FIELD_STANDARD_RATE = 6;

        public MPPFile ParentFile { get; set; }
        public int UniqueID { get; set; }
        public string Name { get; set; }
        public MPPResourceType Type { get; set; } = new MPPResourceType(MPPResourceTypeEnum.WORK);
        public string Initials { get; set; } = "";
        public string Group { get; set; } = "";
        public string EmailAddress { get; set; } = "";
        /// <summary>The label of a material's amount, e.g. "kg".</summary>
        public string MaterialLabel { get; set; } = "";
        /// <summary>The cost of an hour of work, or of one unit of a material.</summary>
        public decimal StandardRate { get; set; }

        public string GetResourceFieldText(int field, int dateFormat, Lang lang)
        {
            switch (field)
            {
                case FIELD_NAME:
                    return Name;
                case FIELD_INITIALS:
                    return Initials;
                case FIELD_GROUP:
                    return Group;
                case FIELD_STANDARD_RATE:
                    return MPPField.NumberText(StandardRate);
                default:
                    return "";
            }
        }

        /// <summary>
        /// Sets a field from its text; false when the field is not a resource field here or the
        /// text is refused. The costs of the tasks follow at the next calculation of the project.
        /// </summary>
        public bool SetField(int field, string value, Guid? bulkFillGuid = null)
        {
            if (ParentFile.RestrictionManager.AreAnyRestriction && ParentFile.RestrictionManager.GetAccessTypeForResourceField(CrossPlatformMethods.GetEmail(), field) != AccessType.Allowed)
            {
                return false;
            }
            switch (field)
            {
                case FIELD_NAME:
                    return Rename(value?.Trim());
                case FIELD_INITIALS:
                    Initials = value ?? "";
                    return true;
                case FIELD_GROUP:
                    Group = value ?? "";
                    return true;
                case FIELD_STANDARD_RATE:
                    MPPCost rate = new MPPCost(ParentFile, value);
                    if (!rate.correct)
                    {
                        return false;
                    }
                    StandardRate = rate.Cost;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The file keys its resources by name, so a name is refused when empty or another
        /// resource's; the resource-names text of the tasks it is assigned to follows the new name.
        /// </summary>
        private bool Rename(string name)
        {
            Dictionary<string, Resource> resources = ParentFile.AllResourcesMerged;
            if (string.IsNullOrEmpty(name) || (resources.ContainsKey(name) && resources[name] != this))
            {
                return false;
            }
            if (Name != null)
            {
                resources.Remove(Name);
            }
            resources[name] = this;
            foreach (Task task in ParentFile.AllTasks.Where(t => t.ResourceAssignments.Any(ra => ra.Resource == this)))
            {
                Dictionary<string, MPPTextItem> items = task.m_ResourceNames.getItems(ParentFile);
                MPPTextItem item;
                if (items.TryGetValue(Name, out item))
                {
                    item.name = name;
                }
            }
            Name = name;
            return true;
        }
    }
}
