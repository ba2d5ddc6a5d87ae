/*
 * Helpers that build WMI connection options with impersonation and privileges enabled, then open a
 * management scope on a named machine.
 */
using System.Management;

namespace TeldeLor.Api.Usb
{
    internal class ProcessConnection
    {
        public static ConnectionOptions ProcessConnectionOptions()
        {
            var options = new ConnectionOptions
                              {
                                  Impersonation = ImpersonationLevel.Impersonate,
                                  Authentication = AuthenticationLevel.Default,
                                  EnablePrivileges = true,
                              };

            return options;
        }

        public static ManagementScope ConnectionScope(string machineName, ConnectionOptions options, string path)
        {
            var connectScope = new ManagementScope
            {
                Path = new ManagementPath(@"\\" + machineName + path),
                Options = options
            };

            // Connects at once, so connection errors surface here rather than at the first query.
            connectScope.Connect();
            return connectScope;
        }
    }
}
