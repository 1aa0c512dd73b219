using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// What the file checks before a field is edited.
    /// </summary>
    public partial class MPPFile
    {
        public OutlineCodes Outline_Code = new OutlineCodes();

        public bool IsFieldCorrect(ClassType classType, int field, string value) { throw new NotImplementedException(); }
        public static bool IsFieldEditable(ClassType classType, int field, Task task, ScreenTypes screen, bool fromGrid) { throw new NotImplementedException(); }
        public static string RtfToText(string rtf) { throw new NotImplementedException(); }

        public class OutlineCodes
        {
            public object GetDefByValue(int field, string value) { throw new NotImplementedException(); }
        }
    }
}
