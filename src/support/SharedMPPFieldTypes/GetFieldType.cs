using ValdeTra.Mpp;

namespace ValdeTra.support.SharedMPPFieldTypes
{
    /// <summary>
    /// The value type of a task or resource field.
    /// </summary>
    public static class GetFieldType
    {
        public static MPPFieldType Task(int field)
        {
            throw new System.NotImplementedException();
        }

        public static MPPFieldType Resource(int field)
        {
            throw new System.NotImplementedException();
        }
    }
}
