using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A resource of a project: a person or machine (work), a material or a cost.
    /// </summary>
    public class Resource
    {
        public MPPFile ParentFile { get; set; }
        public int UniqueID { get; set; }
        public int ID { get; set; }
        public string Name { get; set; }
        public MPPResourceType Type { get; set; } = new MPPResourceType(MPPResourceTypeEnum.WORK);
        public string Initials { get; set; } = "";
        public string Group { get; set; } = "";
        public string EmailAddress { get; set; } = "";

        public string GetResourceFieldText(int field, int dateFormat, Lang lang)
        {
            throw new NotImplementedException();
        }

        public bool SetField(int field, string value, Guid? bulkFillGuid = null)
        {
            throw new NotImplementedException();
        }
    }
}
