using ValdeTra.Mpp;

namespace ValdeTra.support.SharedMPPFieldTypes
{
    /// <summary>
    /// The shared (JSON) form of a duration.
    /// </summary>
    public class SDuration
    {
        public SDuration()
        {
        }

        public SDuration(MPPDuration mppDuration)
        {
            throw new System.NotImplementedException();
        }

        public MPPDuration GetMPPDuration(MPPFile file)
        {
            throw new System.NotImplementedException();
        }
    }
}
