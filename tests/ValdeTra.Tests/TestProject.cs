using System;
using ValdeTra.Mpp;
using Xunit;

namespace ValdeTra.Tests
{
    /// <summary>
    /// What the tests share: a new project starting Mon 2027-01-04 08:00 on the Standard calendar
    /// (Mon-Fri 08:00-12:00 and 13:00-17:00, 8 h a day) and named tasks added to it.
    /// </summary>
    internal static class TestProject
    {
        public static MPPFile NewProject()
        {
            MPPFile file = new MPPFile();
            file.ProjectHeader.StartDate = Jan(4, 8);
            return file;
        }

        /// <summary>
        /// A task named name under parent (null: top level), with the duration text if given.
        /// </summary>
        public static Task Add(MPPFile file, string name, string duration = null, Task parent = null)
        {
            Task task = file.AddTask(parent);
            task.SetField(14, name);
            if (duration != null)
            {
                task.SetField(29, duration);
            }
            return task;
        }

        /// <summary>
        /// A work resource of the file at rate per hour.
        /// </summary>
        public static Resource AddResource(MPPFile file, string name, decimal rate = 0)
        {
            Resource resource = new Resource { ParentFile = file, Name = name, UniqueID = file.AllResourcesMerged.Count + 1, StandardRate = rate };
            file.AllResourcesMerged[name] = resource;
            return resource;
        }

        public static DateTime Jan(int day, int hour)
        {
            return new DateTime(2027, 1, day, hour, 0, 0);
        }

        // MppValue is in tenths of a minute: 4800 a day, 600 an hour.
        public static double Days(MPPDuration duration)
        {
            return duration.MppValue / 4800;
        }

        public static double Hours(MPPWork work)
        {
            return work.MppValue / 600;
        }

        public static void AssertDates(Task task, DateTime start, DateTime finish)
        {
            Assert.Equal((start, finish), (task.Start.Date, task.Finish.Date));
        }
    }
}
