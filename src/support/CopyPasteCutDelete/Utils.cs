/*
 * Classifies a view by its screen type: a resource sheet counts as a resource screen, while a
 * Gantt chart or task sheet counts as a task screen.
 */
using ValdeTra.Mpp;

namespace ValdeTra.support.CopyPasteCutDelete
{
    internal class Utils
    {
        public static bool IsScreenResource(ViewData viewData)
        {
            return viewData.ScreenType == ScreenTypes.RESOURCE_SHEET;
        }

        public static bool IsScreenTask(ViewData viewData)
        {
            return viewData.ScreenType == ScreenTypes.GANTT_CHART || viewData.ScreenType == ScreenTypes.TASK_SHEET;
        }
    }
}
