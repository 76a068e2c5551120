/*
 * Reports the active browser window as private or public from the latest cached browser message
 * for its process id or mapped process name.
 */
using ManicTime.Client.Tracker.EventTracking.Handlers.StatusTracking;
using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;

namespace Plugins.Socket
{
    [ApplicationStatusProvider(ApplicationStatusPriority = ApplicationStatusPriority.High)] // Browser plugin provides better information than WindowTitle plugin, default would be Normal
    public class SocketStatusProvider : IApplicationStatusProvider
    {
        public ApplicationStatus? GetApplicationStatus(ActiveProcess process, nint windowHandle)
        {
            var isPrivate = DocumentSocketServer.IsPrivate(process.ProcessName, process.ProcessId);
            
            // Null when no message is cached for the process or the message left IsPrivate unset;
            // returning null leaves the status undecided.
            if (isPrivate is not null)
            {
                return isPrivate.GetValueOrDefault() 
                    ? ApplicationStatus.Private
                    : ApplicationStatus.Public;
            }

            return null;
        }
    }
}
