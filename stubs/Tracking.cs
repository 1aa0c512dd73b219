// Stand-in for the host program's usage analytics. No analytics service is reached: the calls
// do nothing.
using System;

namespace ValdeTra.src.support.Tracking
{
    public static class Tracking
    {
        public static void Track_Task_SetField(int field, TimeSpan elapsed, bool isFromHPP)
        {
        }
    }
}
