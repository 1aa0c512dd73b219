using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.src.mpp.Agile
{
    /// <summary>
    /// The columns of a project's task board.
    /// </summary>
    public class BoardColumnList : List<BoardColumn>
    {
        /// <summary>
        /// The board of a new project. Its done column, unique id 4, stands for 100% complete
        /// (SetField moves a task put there to 100%).
        /// </summary>
        public static BoardColumnList CreateDefault()
        {
            return new BoardColumnList
            {
                new BoardColumn { UniqueId = 1, Title = "Not Started" },
                new BoardColumn { UniqueId = 2, Title = "Next up" },
                new BoardColumn { UniqueId = 3, Title = "In progress" },
                new BoardColumn { UniqueId = 4, Title = "Done", PercentComplete = 100 }
            };
        }

        public BoardColumn GetByUniqueId(int uniqueId)
        {
            return this.FirstOrDefault(column => column.UniqueId == uniqueId);
        }
    }
}
