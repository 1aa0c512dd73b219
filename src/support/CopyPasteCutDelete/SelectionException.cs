using System;

namespace ValdeTra.support.CopyPasteCutDelete
{
    /// <summary>
    /// A selection of cells that an operation cannot work on.
    /// </summary>
    public class SelectionException : Exception
    {
        public SelectionException(string message) : base(message)
        {
        }
    }
}
