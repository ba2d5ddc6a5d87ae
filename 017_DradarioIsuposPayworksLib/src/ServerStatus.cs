/*
 * Lists server states matching the System.ServiceProcess controller states, plus NotInstalled and
 * Unknown.
 */
using System.ServiceProcess;

namespace Dradario.Isupos.PayworksLib
{
    public enum ServerStatus
    {
        NotInstalled,
        StartPending,
        Running,
        Stopped,
        StopPending,
        Paused,
        PausePending,
        ContinuePending,
        Unknown
    }
}
