using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// What a table column's field is.
    /// </summary>
    public static class Column
    {
        // Finish, early, late, actual and baseline finish, Finish1-10, scheduled finish and deadline.
        private static readonly HashSet<int> s_FinishDates = new HashSet<int> { 36, 38, 40, 42, 44, 53, 56, 59, 62, 65, 283, 285, 287, 289, 291, 437, 1284 };

        /// <summary>
        /// Whether the field holds a finish date, so that a date typed without a time takes the
        /// default finish time.
        /// </summary>
        public static bool IsTaskFinishDate(int field)
        {
            field = MPPFields.Canonical(field);
            if (s_FinishDates.Contains(field))
            {
                return true;
            }
            for (int baseline = 1; baseline <= 10; baseline++)
            {
                if (field == MPPFields.BaselineStart(baseline) + 1)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
