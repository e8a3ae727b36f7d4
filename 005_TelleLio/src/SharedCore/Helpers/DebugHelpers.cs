/*
 * Writes a message to debug output at once and returns a completed task, so callers can await it.
 */
using System.Threading.Tasks;

namespace SharedCore.Helpers
{
    public static class DebugHelpers
    {
        public static Task TraceMessage(string pMessage)
        {
            System.Diagnostics.Debug.WriteLine(pMessage);
            return Task.CompletedTask;
        }
    }
}
