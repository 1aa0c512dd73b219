using System.Collections.Generic;
using ValdeTra.Mpp;

namespace ValdeTra.support.SharedMPPFieldTypes
{
    /// <summary>
    /// The value type of a task or resource field; ids the library holds as text (or does not
    /// know) are Text.
    /// </summary>
    public static class GetFieldType
    {
        private static readonly Dictionary<int, MPPFieldType> s_Task = new Dictionary<int, MPPFieldType>();

        static GetFieldType()
        {
            Add(s_Task, MPPFieldType.MPPCost, 5, 6, 7, 8, 10, 106, 107, 108, 258, 259, 260, 261, 262, 263, 264);
            Add(s_Task, MPPFieldType.MPPWork, 0, 1, 2, 4);
            Add(s_Task, MPPFieldType.MPPDuration, 20, 21, 22, 27, 28, 29, 31, 103, 104, 105, 275, 276, 277, 278, 279, 280, 281);
            Add(s_Task, MPPFieldType.MPPDate, 18, 35, 36, 37, 38, 39, 40, 41, 42, 43, 44, 93, 99, 100, 52, 53, 55, 56, 58, 59, 61, 62, 64, 65,
                265, 266, 267, 268, 269, 270, 271, 272, 273, 274, 282, 283, 284, 285, 286, 287, 288, 289, 290, 291, 437, 1283, 1284);
            Add(s_Task, MPPFieldType.MPPPercent, 32, 33, 1119);
            Add(s_Task, MPPFieldType.MPPNumber, 87, 88, 89, 90, 91, 302, 303, 304, 305, 306, 307, 308, 309, 310, 311, 312, 313, 314, 315, 316);
            Add(s_Task, MPPFieldType.MPPBool, 24, 72, 73, 74, 75, 76, 77, 78, 79, 80, 81, 82, 109, 399, 1279, 1408,
                292, 293, 294, 295, 296, 297, 298, 299, 300, 301);
            // Baseline1..10: start, finish, cost, work and duration at fixed offsets from the start id.
            for (int baseline = 1; baseline <= 10; baseline++)
            {
                int start = MPPFields.BaselineStart(baseline);
                Add(s_Task, MPPFieldType.MPPDate, start, start + 1);
                Add(s_Task, MPPFieldType.MPPCost, start + 2);
                Add(s_Task, MPPFieldType.MPPWork, start + 3);
                Add(s_Task, MPPFieldType.MPPDuration, start + 5);
            }
        }

        private static void Add(Dictionary<int, MPPFieldType> table, MPPFieldType type, params int[] fields)
        {
            foreach (int field in fields)
            {
                table[field] = type;
            }
        }

        public static MPPFieldType Task(int field)
        {
            MPPFieldType type;
            // The estimated baseline ids (1299..1331) have the types of the fields they show.
            return s_Task.TryGetValue(MPPFields.Canonical(field), out type) ? type : MPPFieldType.Text;
        }

        public static MPPFieldType Resource(int field)
        {
            // Of the resource fields the library has (Resource.FIELD_*), only the rate is no text.
            return field == ValdeTra.Mpp.Resource.FIELD_STANDARD_RATE ? MPPFieldType.MPPCost : MPPFieldType.Text;
        }
    }
}
