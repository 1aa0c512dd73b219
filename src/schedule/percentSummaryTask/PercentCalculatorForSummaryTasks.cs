using System.Collections.Generic;
using ValdeTra.Mpp;

namespace ValdeTra.src.schedule.percentSummaryTask
{
    /// <summary>
    /// Spreads a percent complete entered on a summary task over its subtasks.
    /// </summary>
    public static class PercentCalculatorForSummaryTasks
    {
        public static void SetPercent(MPPFile file, MPPPercent percent, List<Task> tasks)
        {
            throw new System.NotImplementedException();
        }
    }
}
