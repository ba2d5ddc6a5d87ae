// The rest of paypointClass: the result properties of Ipaypoint and the events of the source
// interface IpaypointEvents, both served by the COM driver.
namespace PAYPOINTAPILib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    public partial class paypointClass
    {
        /// <summary>
        /// Each property is read from the COM driver by its DispId; BStr results come back as .NET
        /// strings.
        /// </summary>
        [DispId(14)]
        public virtual extern string ver { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(15)]
        public virtual extern int isInBankMode { [MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(16)]
        public virtual extern string display { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(17)]
        public virtual extern int result { [MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(18)]
        public virtual extern int accumulator { [MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(19)]
        public virtual extern short issuerId { [MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(20)]
        public virtual extern string localModeData { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(21)]
        public virtual extern string printNormal { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(22)]
        public virtual extern string printSignature { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Handlers are attached through the driver's connection point by the event provider.
        /// </summary>
        public virtual extern event IpaypointEvents_OnReturnEventHandler OnReturn;
        public virtual extern event IpaypointEvents_OnStatusEventHandler OnStatus;
    }

    internal sealed partial class IpaypointEvents_EventProvider
    {
        /// <summary>
        /// Returns at once when no connection point exists or Dispose already ran, so a repeat call
        /// or the finalizer after an explicit dispose does nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            lock (this)
            {
                // Every helper still advised is unadvised, and the connection point released, so
                // the driver stops calling into released delegates.
                if (m_ConnectionPoint == null)
                    return;
                foreach (IpaypointEvents_SinkHelper helper in m_aEventSinkHelpers)
                    m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                // Releases the runtime's reference to the connection point now instead of at a
                // later garbage collection.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                // Nulling both fields makes any later call stop at the null check.
                m_aEventSinkHelpers = null;
            }
        }

        ~IpaypointEvents_EventProvider()
        {
            // Passes false, but the body does the same work whichever value it gets.
            Dispose(false);
        }
    }
}
