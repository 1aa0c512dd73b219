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

        private readonly bool[,] m_Bits;

        public BitMatrix(int rows, int cols)
        {
            m_Bits = new bool[rows, cols];
        }

        /// <summary>
        /// Whether the cell is selected.
        /// </summary>
        public bool this[int row, int col]
        {
            get { return m_Bits[row, col]; }
            set { m_Bits[row, col] = value; }
        }

        /// <summary>
        /// The selected cells, row by row.
        /// </summary>
        public List<Cell> GetSelectedCells()
        {
            List<Cell> cells = new List<Cell>();
            for (int row = 0; row < m_Bits.GetLength(0); row++)
            {
                for (int col = 0; col < m_Bits.GetLength(1); col++)
                {
                    if (m_Bits[row, col])
                    {
                        cells.Add(new Cell { row = row, col = col });
                    }
                }
            }
            return cells;
        }

        /// <summary>
        /// The rows selected in the column.
        /// </summary>
        public List<int> GetSelectedCellsInColumn(int col)
        {
            List<int> rows = new List<int>();
            for (int row = 0; row < m_Bits.GetLength(0); row++)
            {
                if (m_Bits[row, col])
                {
                    rows.Add(row);
                }
            }
            return rows;
        }
    }
}
