using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;

namespace ValdeTra.src.schedule.percentSummaryTask
{
    /// <summary>
    /// Spreads a percent complete entered on a summary task over its subtasks.
    /// </summary>
    public static class PercentCalculatorForSummaryTasks
    {
        /// <summary>
        /// The done part (percent of the subtasks' whole duration) is given to the subtasks in the
        /// order they start: the earliest are completed first, the one it ends in is partly done,
        /// the rest are not begun. 50% over 1, 2 and 3 days completes the first two. Summaries
        /// and inactive tasks take no part, as they do in the summary's own percent.
        /// </summary>
        public static void SetPercent(MPPFile file, MPPPercent percent, List<Task> tasks)
        {
            List<Task> subtasks = tasks.Where(t => !t.IsNull && !t.IsSummary && t.IsActive)
                .OrderBy(t => t.Start.Date).ThenBy(t => t.ID).ToList();
            decimal left = subtasks.Sum(t => (decimal)t.Duration.MppValue) * percent.Percent / 100;
            foreach (Task task in subtasks)
            {
                decimal duration = (decimal)task.Duration.MppValue;
                decimal taskPercent;
                if (duration > 0)
                {
                    decimal done = Math.Min(duration, left);
                    left -= done;
                    taskPercent = done / duration * 100;
                }
                else
                {
                    taskPercent = left > 0 || percent.IsCompleted ? 100 : 0;
                }
                task.SetFieldPercentComplete(new MPPPercent(file, taskPercent));
            }
        }
    }
}
