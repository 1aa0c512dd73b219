using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// One period of timephased data: work laid on a calendar from Start to Finish at Peak units
    /// (1 = full time).
    /// </summary>
    public class TPD
    {
        public DateTime Start { get; set; }
        public DateTime Finish { get; set; }
        public double Peak { get; set; } = 1;
        public MPXCalendar Calendar { get; set; }
    }
}
