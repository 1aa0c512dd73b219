/*
 * Checks that a cell selection covers the same set of rows in every selected column, throwing a
 * SelectionException otherwise, and returns the distinct selected column indexes in first-seen
 * order.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.support.CopyPasteCutDelete
{
    public class ValidatorBitMatrix
    {
        /// <summary>
        ///  Used to validate the bit matrix and return a list with the columns
        /// </summary>
        /// <exception cref="SelectionException"></exception>
        public static List<int> ValidateAndReturnColumns(BitMatrix bitMatrix)
        {
            if (bitMatrix.GetSelectedCells() is null || bitMatrix.GetSelectedCells().Count == 0)
                throw new SelectionException("At least one cell need to be selected");

            var selectedCells = bitMatrix.GetSelectedCells();
            var selectedColumnsIdx = selectedCells.Select(cell => cell.col).Distinct().ToList();

            HashSet<int> firstColumnRows = null;
            foreach (var columnIdx in selectedColumnsIdx)
            {
                var selectedRows = bitMatrix.GetSelectedCellsInColumn(columnIdx);
                // loop over first column
                if (firstColumnRows is null)
                    firstColumnRows = new HashSet<int>(selectedRows);

                // The first column's rows become the reference set, so that column always passes.
                // For example, rows {1,2} in column 0 and {1,2} in column 3 pass, but rows {1} in
                // column 3 throw.
                if (!firstColumnRows.SetEquals(selectedRows))
                {
                    throw new SelectionException("Invalid selection");
                }
            }

            return selectedColumnsIdx;
        }
    }
}
