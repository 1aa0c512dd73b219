using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A collection of timephased data periods.
    /// </summary>
    public class TPDCollection : List<TPD>
    {
    }
}
