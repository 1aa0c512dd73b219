using System;
using ValdeTra.Mpp.Formatting;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A view of a project file: its screen, date range, bar and text styles and layout.
    /// </summary>
    public class ViewData
    {
        public MPPFile mFile;
        public string Name;
        public ScreenTypes ScreenType;
        public DateTime StartDate;
        public DateTime FinishDate = DateTime.MaxValue;
        public ArrayList BarStyles = new ArrayList();
        public TextStyle[] TextStyles = new TextStyle[5];
        public GanttLayout GLayout = new GanttLayout();
        public TimescaleSettings Timescale = new TimescaleSettings();
        public ProgressLinesSettings ProgressLines = new ProgressLinesSettings();
        public bool HasNoGroup = true;

        public ViewData(MPPFile file, string name, ScreenTypes screenType)
        {
            mFile = file;
            Name = name;
            ScreenType = screenType;
        }

        /// <summary>
        /// Gives every summary the non-summary subtasks (at any depth) whose Rollup flag is set,
        /// as setting the flag does. With recalculate the lists are emptied first, so tasks that
        /// moved out from under a summary leave its list (as after an outline change).
        /// </summary>
        public void SetRollupTasks(bool recalculate)
        {
            if (recalculate)
            {
                foreach (Task task in mFile.AllTasks)
                {
                    task.RollupTasks.Clear();
                }
            }
            foreach (Task task in mFile.AllTasks)
            {
                if (task.Summary.Bool || !task.Rollup.Bool) { continue; }
                for (Task ancestor = task.ParentTask; (ancestor != null) && !ReferenceEquals(ancestor, ancestor.ParentTask); ancestor = ancestor.ParentTask)
                {
                    if (!ancestor.RollupTasks.Contains(task))
                    {
                        ancestor.RollupTasks.Add(task);
                    }
                }
            }
        }

        public class GanttLayout
        {
            public bool AlwaysRollup;
            public bool HideRollup;
            public bool ShowSplit = true;
            public bool RoundBars;
            public int BarHeight = 12;
        }

        public class TimescaleSettings
        {
            public TimescaleTier BottomTier = new TimescaleTier();
        }

        public class TimescaleTier
        {
            public TimeScaleUnits Units = TimeScaleUnits.TIMESCALEUNIT_DAYS;
        }

        public class ProgressLinesSettings
        {
            public ProgressLineRelation? ProgressLinesRelationTo = ProgressLineRelation.ActualPlan;
        }

        /// <summary>
        /// What a progress line is drawn against: the current plan or the baseline.
        /// </summary>
        public enum ProgressLineRelation
        {
            ActualPlan,
            Baseline
        }
    }
}
