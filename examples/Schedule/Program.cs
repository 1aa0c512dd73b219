/*
 * Builds a small project in memory, sets task values through SetField with text, recalculates once
 * and prints one row per task. AddTask(design) passes Design to the two tasks after it. The
 * field-47 strings are built from draft.ID, so Draft must exist before them. The second field-29
 * value on Draft is set before CalculateProject, so the printed figures reflect it.
 */
using System;
using ValdeTra.Mpp;

namespace Schedule
{
    /// <summary>
    /// Builds a small project, links its tasks, changes one duration and prints the schedule the
    /// library calculates.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            MPPFile file = new MPPFile();
            file.ProjectHeader.StartDate = new DateTime(2027, 1, 4, 8, 0, 0);

            Task design = file.AddTask();
            design.SetField(14, "Design");
            Task draft = file.AddTask(design);
            draft.SetField(14, "Draft");
            draft.SetField(29, "3 days");
            Task review = file.AddTask(design);
            review.SetField(14, "Review");
            review.SetField(29, "2 days");
            review.SetField(47, draft.ID.ToString());
            Task build = file.AddTask();
            build.SetField(14, "Build");
            build.SetField(29, "1 day");
            build.SetField(47, draft.ID + "SS+2 days");

            // A change of duration moves the tasks that follow.
            draft.SetField(29, "5 days");
            // The calculation runs after all edits, and the loop below reads what it leaves.
            file.CalculateProject();

            Console.WriteLine("ID  Name      Start             Finish            Slack     Critical");
            foreach (Task task in file.AllTasks)
            {
                if (task.UniqueID == 0)
                {
                    continue;
                }
                // Negative widths left-align each value under the header, and Critical.Bool prints
                // as yes or no.
                Console.WriteLine("{0,-3} {1,-9} {2,-17} {3,-17} {4,-9} {5}",
                    task.ID, task.Name, task.Start, task.Finish, task.TotalSlack, task.Critical.Bool ? "yes" : "no");
            }
        }
    }
}
