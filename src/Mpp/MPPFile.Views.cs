/*
 * Builds the one view a new file starts with. The MPPFile constructor calls InitViews, which makes
 * a Gantt chart view and fills its bar styles through NewBarStyle. It then stores the view in
 * Views under its name and makes it the active view.
 */
using System.Collections.Generic;
using ValdeTra.Mpp.Formatting;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// The views of a file.
    /// </summary>
    public partial class MPPFile
    {
        /// <summary>
        /// Keyed by view name, so storing a view under a name already present replaces the earlier
        /// view.
        /// </summary>
        public Dictionary<string, ViewData> Views = new Dictionary<string, ViewData>();
        /// <summary>
        /// Refers to the same object held in Views.
        /// </summary>
        public ViewData ActiveViewData;

        /// <summary>
        /// A new file shows one view, the "Gantt Chart", with a plain set of bar styles.
        /// </summary>
        partial void InitViews()
        {
            ViewData gantt = new ViewData(this, "Gantt Chart", ScreenTypes.GANTT_CHART);
            // The filter bits are combined with OR, so "Task" applies to normal noncritical tasks
            // and "Critical" to normal critical ones.
            long normal = (long)StyleFilter.Task_Normal;
            // Palette indices (Color_RGB false): 0 black, 1 red, 5 blue.
            gantt.BarStyles.Add(NewBarStyle("Task", 0, 1, normal | (long)StyleFilter.Task_Noncritical, 35, 36, 0, 1, 0, 5));
            gantt.BarStyles.Add(NewBarStyle("Critical", 1, 2, normal | (long)StyleFilter.Task_Critical, 35, 36, 0, 1, 0, 1));
            gantt.BarStyles.Add(NewBarStyle("Progress", 3, 3, normal, 35, 119, 0, 2, 0, 0));
            gantt.BarStyles.Add(NewBarStyle("Milestone", 4, 4, (long)StyleFilter.Task_Milestone, 35, 35, 1, 0, 0, 0));
            gantt.BarStyles.Add(NewBarStyle("Summary", 5, 5, (long)StyleFilter.Task_Other, 35, 36, 2, 2, 2, 0));
            Views[gantt.Name] = gantt;
            ActiveViewData = gantt;
        }

        private static BarStyleGanttChart NewBarStyle(string name, int barType, int standard, long show, int from, int to, int startShape, int middleShape, int endShape, int color)
        {
            BarStyleGanttChart style = new BarStyleGanttChart();
            style.Name = name;
            style.Bar_Type = barType;
            style.Standard = standard;
            style.Style_ShowForTasks = show;
            style.Style_From = from;
            style.Style_To = to;
            style.Start_Shape = startShape;
            style.Middle_Shape = middleShape;
            style.End_Shape = endShape;
            // A single palette index colours the start, middle and end shapes alike.
            style.Start_Color = style.Middle_Color = style.End_Color = color;
            return style;
        }
    }
}
