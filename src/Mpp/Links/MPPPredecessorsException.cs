using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A link that was refused, and why.
    /// </summary>
    public class MPPPredecessorsException : Exception
    {
        public MPPPredecessorExceptionType Type { get; }

        public MPPPredecessorsException(MPPPredecessorExceptionType type) : base(type.ToString())
        {
            Type = type;
        }
    }
}
