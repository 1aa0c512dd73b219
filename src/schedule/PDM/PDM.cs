using ValdeTra.Mpp;

namespace ValdeTra.src.schedule.PDM
{
    /// <summary>
    /// The schedule calculation of a project (precedence diagram method).
    /// </summary>
    public static class PDM
    {
        public static void CalculateProject(MPPFile file, bool calculateEarnedValue)
        {
            throw new System.NotImplementedException();
        }
    }
}
