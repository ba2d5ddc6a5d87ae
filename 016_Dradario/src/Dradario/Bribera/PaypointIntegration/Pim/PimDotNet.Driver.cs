using System;
using System.Runtime.InteropServices;
using PAYPOINTAPILib;

namespace Dradario.Bribera.PaypointIntegration.Pim
{
    internal partial class PimDotNet
    {
        /// <summary>
        /// Names the class ("Namespace.Type, Assembly") that stands in for the PayPoint COM driver
        /// where there is no COM (Mono). Unset, the COM driver is created.
        /// </summary>
        internal const string DriverVariable = "PAYPOINT_DRIVER";

        /// <summary>
        /// Makes the driver object once and hooks its callbacks. Open and SetOptConfig both come
        /// here; the home directory stored before the object existed is sent to it now.
        /// </summary>
        private void CreatePim()
        {
            if (_pim != null)
                return;

            string driverType = Environment.GetEnvironmentVariable(DriverVariable);
            _pim = string.IsNullOrEmpty(driverType)
                ? new paypoint()
                : (paypoint)Activator.CreateInstance(Type.GetType(driverType, true));
            _pim.OnStatus += PimOnStatusHandler;
            _pim.OnReturn += PimOnReturnHandler;

            int res = _pim.setHomeDirectory(_homeDirectory);
            if (res != Success)
                throw new PimException((PimErrorCodes)res);
        }

        /// <summary>
        /// Closes the driver when open. Close keeps the driver object for a later Open; Dispose
        /// (disposing) also unhooks and releases it.
        /// </summary>
        private void ClosePim(bool disposing)
        {
            if (_pim == null)
                return;

            if (IsOpen)
            {
                int res = _pim.close();
                if (res != Success)
                    throw new PimException("Close failed", (PimErrorCodes)res);
                IsOpen = false;
            }

            if (!disposing)
                return;
            _pim.OnStatus -= PimOnStatusHandler;
            _pim.OnReturn -= PimOnReturnHandler;
            if (Marshal.IsComObject(_pim))
                Marshal.ReleaseComObject(_pim);
            _pim = null;
        }
    }
}
