using System.Collections.Generic;

namespace ValdeTra.support.CopyPasteCutDelete
{
    /// <summary>
    /// The selected cells of a sheet, by row and column.
    /// </summary>
    public class BitMatrix
    {
        public class Cell
        {
            public int row;
            public int col;
        }

        public List<Cell> GetSelectedCells()
        {
            throw new System.NotImplementedException();
        }

        public List<int> GetSelectedCellsInColumn(int col)
        {
            throw new System.NotImplementedException();
        }
    }
}
