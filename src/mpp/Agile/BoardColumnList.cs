using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.src.mpp.Agile
{
    /// <summary>
    /// The columns of a project's task board.
    /// </summary>
    public class BoardColumnList : List<BoardColumn>
    {
        public BoardColumn GetByUniqueId(int uniqueId)
        {
            return this.FirstOrDefault(column => column.UniqueId == uniqueId);
        }
    }
}
