// Stand-in for the host program's usage analytics. No analytics service is reached: each call
// is counted here, so that a caller can see what would have been reported.
using System;

namespace ValdeTra.src.support.Tracking
{
    public static class Tracking
    {
        public static int TaskSetFieldCount { get; private set; }

        public static void Track_Task_SetField(int field, TimeSpan elapsed, bool isFromHPP)
        {
            TaskSetFieldCount++;
        }
    }
}
