// Stand-in for the host program's interop channel: the host learns here that a task field
// changed. No host program runs with the library, so the calls do nothing.
using ValdeTra.Mpp;

namespace ValdeTra.src.ole
{
    public static class AppInterop
    {
        public static void OnTaskSetField(Task task, int field, string oldText, string newValue)
        {
        }
    }
}
