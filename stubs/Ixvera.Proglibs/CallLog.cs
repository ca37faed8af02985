// Stand-in for the outside IPC runtime's call log (Ixvera.Proglibs.Ipc2.Logging).
using System.Diagnostics;

namespace Ixvera.Proglibs.Ipc2.Logging
{
    internal static class CallLog
    {
        internal static void Write(string message)
        {
            Trace.WriteLine(message, "Ipc2");
        }
    }
}
