using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp.Formatting
{
    /// <summary>
    /// A task's own formatting in one view: its bar style overrides.
    /// </summary>
    public class Format
    {
        public ArrayList BarStyles = new ArrayList();

        public bool HasBarStyles
        {
            get { return BarStyles.Count > 0; }
        }
    }
}
