// Stand-in for the host program's interop channel: the host learns here that a task field
// changed. No host program runs with the library, so the change is handed to an optional
// callback the caller may set.
using System;
using ValdeTra.Mpp;

namespace ValdeTra.src.ole
{
    public static class AppInterop
    {
        public static Action<Task, int, string, string> TaskFieldChanged { get; set; }

        public static void OnTaskSetField(Task task, int field, string oldText, string newValue)
        {
            TaskFieldChanged?.Invoke(task, field, oldText, newValue);
        }
    }
}
