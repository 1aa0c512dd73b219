using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.src.util;
using ValdeTra.support.SharedMPPFieldTypes;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// What the file checks before a field is edited.
    /// </summary>
    public partial class MPPFile
    {
        // What a subproject row takes from its subproject's tasks: schedule, work, cost, progress
        // and resources.
        private static readonly HashSet<int> s_SubprojectFields = new HashSet<int> { 0, 2, 4, 5, 28, 29, 31, 32, 35, 36, 41, 42, 49, 99, 100, 128, 1119, 1280, 1283, 1284 };

        public OutlineCodes Outline_Code = new OutlineCodes();

        /// <summary>
        /// Whether the text reads as a value of the field's type: a number, cost, work, duration,
        /// percent, flag or date (empty or "NA" clears a date), or one of the words of constraint
        /// type, task type, earned-value method or task mode. Text fields and enterprise custom
        /// fields, which check their own values, take any text.
        /// </summary>
        public bool IsFieldCorrect(ClassType classType, int field, string value)
        {
            if (value == null || (classType == ClassType.TASK && MPPFields.IsECF(field)))
            {
                return true;
            }
            if (classType == ClassType.TASK)
            {
                switch (field)
                {
                    case 17:
                        return new MPPConstraintType(this, value).correct;
                    case 128:
                        return new MPPTaskType(this, value).correct;
                    case 1122:
                        return new MPPEarnedValueMethod(this, value).correct;
                    case 1280:
                        return new MPPTaskMode(this, value).correct;
                }
            }
            switch (classType == ClassType.TASK ? GetFieldType.Task(field) : GetFieldType.Resource(field))
            {
                case MPPFieldType.MPPNumber:
                    return new MPPNumber(this, value).correct;
                case MPPFieldType.MPPCost:
                    return new MPPCost(this, value).correct;
                case MPPFieldType.MPPWork:
                    return new MPPWork(this, value).correct;
                case MPPFieldType.MPPDuration:
                    return new MPPDuration(this, value, null).correct;
                case MPPFieldType.MPPPercent:
                    return new MPPPercent(this, value).correct;
                case MPPFieldType.MPPBool:
                    return new MPPBool(this, value).correct;
                case MPPFieldType.MPPDate:
                    return value == string.Empty || value.ToUpperInvariant() == "NA" || DateUtil.ParseDate(this, value, out _, false);
            }
            return true;
        }

        /// <summary>
        /// A subproject row takes its schedule, work, cost, progress and resources from the
        /// subproject, so those fields are not edited on it.
        /// </summary>
        public static bool IsFieldEditable(ClassType classType, int field, Task task, ScreenTypes screen, bool fromGrid)
        {
            return classType != ClassType.TASK || !task.IsSubproject || !s_SubprojectFields.Contains(field);
        }

        /// <summary>
        /// The value lists of the outline-code fields.
        /// </summary>
        public class OutlineCodes
        {
            /// <summary>
            /// The values each outline code takes, by its field id in the form 0x0B400000 | task
            /// field id.
            /// </summary>
            public Dictionary<int, List<string>> Values = new Dictionary<int, List<string>>();

            /// <summary>
            /// The defined value, or null when the field does not define it.
            /// </summary>
            public object GetDefByValue(int field, string value)
            {
                List<string> values;
                return Values.TryGetValue(field, out values) ? values.FirstOrDefault(v => v == value) : null;
            }
        }
    }
}
