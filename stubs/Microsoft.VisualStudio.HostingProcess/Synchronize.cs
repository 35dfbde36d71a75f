// Stand-in, not the real host: Visual Studio's hosting process sets these two wait handles when it
// runs the program; started any other way they stay null.
using System.Threading;

namespace Microsoft.VisualStudio.HostingProcess
{
    public static class Synchronize
    {
        public static EventWaitHandle HostingProcessInitialized;
        public static EventWaitHandle StartRunningUsersAssembly;
    }
}
