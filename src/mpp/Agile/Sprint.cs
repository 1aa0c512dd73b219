using System.Collections.Generic;

namespace ValdeTra.src.mpp.Agile
{
    /// <summary>
    /// A sprint of an agile project.
    /// </summary>
    public class Sprint
    {
        public int UniqueId { get; set; }
        public string Title { get; set; }

        /// <summary>
        /// The sprints of a new project.
        /// </summary>
        public static List<Sprint> CreateDefaults()
        {
            return new List<Sprint>
            {
                new Sprint { UniqueId = 1, Title = "Sprint 1" },
                new Sprint { UniqueId = 2, Title = "Sprint 2" },
                new Sprint { UniqueId = 3, Title = "Sprint 3" }
            };
        }

        public override string ToString()
        {
            return Title ?? string.Empty;
        }
    }
}
