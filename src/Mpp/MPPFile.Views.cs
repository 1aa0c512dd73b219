using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// The views of a file.
    /// </summary>
    public partial class MPPFile
    {
        public Dictionary<string, ViewData> Views = new Dictionary<string, ViewData>();
        public ViewData ActiveViewData;

        partial void InitViews()
        {
        }
    }
}
