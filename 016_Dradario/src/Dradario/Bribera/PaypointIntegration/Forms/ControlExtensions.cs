using System;
using System.Windows.Forms;

// ReSharper disable once CheckNamespace
namespace Dradario.Bribera.PaypointIntegration.Forms
{
    public static class ControlExtensions
    {
        public static void RunOnUiThread(this Control @this, Action code)
        {
            // Off the UI thread, the code is queued and this returns before it runs. Without a
            // handle (form not shown) .NET reports no invoke needed; Mono still does, so the
            // handle is checked too.
            if (@this.InvokeRequired && @this.IsHandleCreated)
                @this.BeginInvoke((Delegate)code);
            else
                code();
        }
    }
}
