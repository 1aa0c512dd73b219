using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;

namespace ValdeTra.src.schedule.PDM
{
    /// <summary>
    /// The schedule calculation of a project (precedence diagram method).
    /// </summary>
    public static class PDM
    {
        /// <summary>
        /// Schedules every task of the file: early dates forward, the project finish, late dates
        /// backward, as-late-as-possible tasks, scheduled dates (of manual tasks too), work and
        /// cost, summary roll-ups, slacks and the critical path and, when asked, earned value.
        /// </summary>
        public static void CalculateProject(MPPFile file, bool calculateEarnedValue)
        {
            List<Task> tasks = file.AllTasks.Where(t => !t.IsNull).ToList();
            // Each task reads the dates of others: going forward those of its predecessors (and
            // its summaries' predecessors), going back those of its successors, and a summary
            // those of its subtasks. So these come first.
            List<Task> forward = Order(tasks, t => t.ChildTasks.Concat(Linked(t, true)));
            List<Task> backward = Order(tasks, t => t.ChildTasks.Concat(Linked(t, false)));

            Task.SetEarlyDatesPDM(file, forward);
            // Inactive tasks do not move the project finish, as they do not move their summaries'.
            file.ProjectHeader.FinishDate = tasks.Where(t => t.IsActive).Max(t => t.EarlyFinish.Date);

            // The backward pass only moves late dates earlier, from "none yet".
            foreach (Task task in tasks)
            {
                task.LateStart.Date = task.LateFinish.Date = DateTime.MaxValue;
            }
            Task.SetLateDatesPDM(file, backward);
            // An as-late-as-possible task after another one starts after that one's late finish.
            Task.SetEarlyDatesPDM_ALAP(file, forward);
            // The other tasks after an as-late-as-possible one follow its scheduled (late) dates:
            // the forward pass again over them, with those dates lent as its early dates.
            Dictionary<Task, (DateTime, DateTime)> early = forward.Where(t => t.IsActive && !t.IsManual && !t.Summary.Bool && t.ConstraintType.Type == ConstraintTypeEnum.AS_LATE_AS_POSSIBLE)
                .ToDictionary(t => t, t => (t.EarlyStart.Date, t.EarlyFinish.Date));
            foreach (Task task in early.Keys)
            {
                (task.EarlyStart.Date, task.EarlyFinish.Date) = (task.LateStart.Date, task.LateFinish.Date);
            }
            Task.SetEarlyDatesPDM(file, forward.SkipWhile(t => !early.ContainsKey(t)).Where(t => t.ConstraintType.Type != ConstraintTypeEnum.AS_LATE_AS_POSSIBLE));
            foreach (KeyValuePair<Task, (DateTime, DateTime)> pair in early)
            {
                (pair.Key.EarlyStart.Date, pair.Key.EarlyFinish.Date) = pair.Value;
            }

            // A manual task reads the scheduled start of its manual summary, an automatic
            // summary the scheduled dates of its subtasks. Work, cost and timephased data follow
            // the new dates; summaries add up their subtasks'.
            foreach (Task task in Order(tasks, t => t.IsManual ? new[] { t.GetManualParent() }.Where(p => p != null) : t.ChildTasks))
            {
                task.SetScheduledDatesPDM();
                task.CalculateScheduledDatesForManual();
                if (!task.Summary.Bool)
                {
                    task.SetAssignments();
                    task.SetWorkCost();
                }
            }
            foreach (Task task in forward.Where(t => t.Summary.Bool))
            {
                task.CalculateSummaryPDM(false);
            }
            // After the roll-up, so that a summary's slack and critical flag see its own progress;
            // the Gantt bars follow the new dates.
            foreach (Task task in forward)
            {
                task.ComputeSlacks();
                // A finished task is no longer critical (SetLateDatesPDM cleared it).
                task.Critical.Bool = task.TotalSlack.MppValue <= 0 && task.ActualFinish.Date == DateTime.MinValue;
                task.SetMetrics(false, true);
            }
            if (calculateEarnedValue)
            {
                foreach (Task task in forward)
                {
                    task.SetEV();
                }
            }
        }

        /// <summary>
        /// The tasks linked to task or to one of its summaries: predecessors or successors.
        /// </summary>
        private static IEnumerable<Task> Linked(Task task, bool predecessors)
        {
            for (Task owner = task; owner != null; owner = owner.ParentTask)
            {
                foreach (MPPRelation relation in predecessors ? owner.Predecessors : owner.Successors)
                {
                    yield return relation.RelTask;
                }
            }
        }

        /// <summary>
        /// The tasks with each one after the tasks first names for it (a circle is cut where it
        /// is met).
        /// </summary>
        private static List<Task> Order(List<Task> tasks, Func<Task, IEnumerable<Task>> first)
        {
            List<Task> order = new List<Task>();
            HashSet<Task> seen = new HashSet<Task>();
            foreach (Task task in tasks)
            {
                Visit(task, first, seen, order);
            }
            return order;
        }

        private static void Visit(Task task, Func<Task, IEnumerable<Task>> first, HashSet<Task> seen, List<Task> order)
        {
            if (task.IsNull || !seen.Add(task))
            {
                return;
            }
            foreach (Task other in first(task))
            {
                Visit(other, first, seen, order);
            }
            order.Add(task);
        }
    }
}
