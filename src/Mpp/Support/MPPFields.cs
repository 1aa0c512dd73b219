namespace ValdeTra.Mpp
{
    /// <summary>
    /// Every task field id the library uses, tied to its value on a Task.
    /// </summary>
    public static class MPPFields
    {
        public static object GetTaskPropertyValue(int field, Task task)
        {
            throw new System.NotImplementedException();
        }

        public static void SetTaskPropertyValue(int field, Task task, object value)
        {
            throw new System.NotImplementedException();
        }

        public static bool IsECF(int field)
        {
            throw new System.NotImplementedException();
        }
    }
}
