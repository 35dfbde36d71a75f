/*
 * Signals the HostingProcessInitialized handle, then waits on StartRunningUsersAssembly when that
 * exists; nothing happens when the first is null.
 */
using System.Diagnostics;
namespace Microsoft.VisualStudio.HostingProcess
{
    public sealed class EntryPoint
    {
        private EntryPoint()
        {
        }

        [DebuggerNonUserCode]
        public static void Main()
        {
            if (Synchronize.HostingProcessInitialized != null)
            {
                Synchronize.HostingProcessInitialized.Set();
                if (Synchronize.StartRunningUsersAssembly != null) Synchronize.StartRunningUsersAssembly.WaitOne();
            }
        }
    }
}
