using System.Windows.Forms;

namespace Dradario.Isupos.Client.Base.Modules.CustomerConnector
{
    public static class TimerExtension
    {
        /// <summary>
        /// Restarts the timer.
        /// </summary>
        /// <param name="me">The timer object</param>
        public static void Restart(this Timer me)
        {
            // Stopping first makes Start begin a full new interval instead of leaving a running
            // timer unchanged.
            me.Stop();
            me.Start();
        }
    }
}
