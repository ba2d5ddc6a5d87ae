#pragma warning disable CS0114
#pragma warning disable CS0108
#pragma warning disable CS0067

namespace PAYPOINTAPILib
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using ComTypes = System.Runtime.InteropServices.ComTypes;


    [ComImport, System.Runtime.InteropServices.ComSourceInterfacesAttribute("PAYPOINTAPILib.IpaypointEvents\0\0"), TypeLibType((short)2), ClassInterface((short)0), Guid("242E2E91-8ACD-41D9-B647-3848406BF846")]
    public partial class paypointClass : Ipaypoint, paypoint, IpaypointEvents_Event // Early Binding, noClassInterface
    {
        /// <summary>
        /// The extern InternalCall members have no managed body; the runtime forwards each call to
        /// the COM object through the interface member with the same DispId, and the int results
        /// are the object's own codes, passed back unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        public extern virtual int startTestCom();

        /// <summary>
        /// Both strings travel as BSTRs; baudrate, protocol and logLevel go across as plain int and
        /// short values with no range checks on this side.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        public extern virtual int open([In, MarshalAs(UnmanagedType.BStr)] string comPort, [In] int baudrate, [In, MarshalAs(UnmanagedType.BStr)] string version, [In] short protocol, [In] short logLevel);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        public extern virtual int close();

        /// <summary>
        /// When a caller leaves out amountVat or amountBonus, C# fills in 0 for each at the call
        /// site, so existing two- and four-amount calls keep compiling.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        public extern virtual int startTransaction([In] short transactionType, [In] int amountTotal, [In] int amountPurchase, [In] short mode, [In] int amountVat = default(int), [In] int amountBonus = default(int));

        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        public extern virtual int startAdmin([In] short adminCode);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        public extern virtual int cancelRequest();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        public extern virtual int setManualCardData([In, MarshalAs(UnmanagedType.BStr)] string cardData);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
        public extern virtual int setEcrId([In, MarshalAs(UnmanagedType.BStr)] string ecrId);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        public extern virtual int setCashierId([In, MarshalAs(UnmanagedType.BStr)] string cashierId);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        public extern virtual int setEcrReceiptNum([In, MarshalAs(UnmanagedType.BStr)] string receiptNum);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        public extern virtual int setEcrTransactionId([In] int transactionId);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
        public extern virtual int setEcrLanguage([In] short language);

        /// <summary>
        /// Leaving out dataType makes the caller pass 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
        public extern virtual int setTransactionData([In, MarshalAs(UnmanagedType.BStr)] string data, [In] short dataType = default(short));

        [MethodImpl(MethodImplOptions.InternalCall), DispId(25)]
        public extern virtual int setOptConfig([In] int bitmap);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(26)]
        public extern virtual int setPrintWidth([In] short width);

        /// <summary>
        /// Unlike most setters here, this one returns nothing, so no status code reaches the
        /// caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(34)]
        public extern virtual void setEcrMaxPrintSize([In] short maxPrintSize);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(35)]
        public extern virtual int setHomeDirectory([In, MarshalAs(UnmanagedType.BStr)] string homeDirectory);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(36)]
        public extern virtual void setTransLogOperId([MarshalAs(UnmanagedType.BStr)] string operId);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(37)]
        public extern virtual void setMultiBaxNumber([MarshalAs(UnmanagedType.BStr)] string baxNumber);

        /// <summary>
        /// The outcome comes back through retVal instead of a return value, so callers must pass an
        /// int variable and read it after the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(38)]
        public extern virtual void setAdminData([MarshalAs(UnmanagedType.BStr)] string data, short dataType, ref int retVal);

        /// <summary>
        /// The value for the given index is written into retVal; nothing is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(40)]
        public extern virtual void getToken(int index, ref int retVal);

        /// <summary>
        /// The seven input strings go in as BSTRs and pVal is both sent and overwritten with the
        /// string the object returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(41)]
        public extern virtual void createToken([MarshalAs(UnmanagedType.BStr)] string tokenId, [MarshalAs(UnmanagedType.BStr)] string tokenFunction, [MarshalAs(UnmanagedType.BStr)] string tokenOrigin, [MarshalAs(UnmanagedType.BStr)] string tokenScope, [MarshalAs(UnmanagedType.BStr)] string tokenType, [MarshalAs(UnmanagedType.BStr)] string tokenExpiration, [MarshalAs(UnmanagedType.BStr)] string tokenReference, [MarshalAs(UnmanagedType.BStr)] ref string pVal);

        /// <summary>
        /// Works like createToken with fewer fields; the result string again replaces pVal.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(42)]
        public extern virtual void createTokenRequest([MarshalAs(UnmanagedType.BStr)] string tokenId, [MarshalAs(UnmanagedType.BStr)] string tokenFunction, [MarshalAs(UnmanagedType.BStr)] string tokenScope, [MarshalAs(UnmanagedType.BStr)] string tokenExpiration, [MarshalAs(UnmanagedType.BStr)] ref string pVal);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(51)]
        public extern virtual int startTerminalDataSend([In] int dataType, [In, MarshalAs(UnmanagedType.BStr)] string data, [In] int dataOffset, [In] int dataLength);
    }

    /// <summary>
    /// TypeLibType 4160 combines the FDual and FDispatchable flags, so the interface can be called
    /// through its vtable or through IDispatch by DispId.
    /// </summary>
    [ComImport, TypeLibType(4160), Guid("EAE05530-F70B-4A94-93F1-29E3869A1A01")]
    public interface Ipaypoint
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        int startTestCom();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        int open([In, MarshalAs(UnmanagedType.BStr)] string comPort, [In] int baudrate, [In, MarshalAs(UnmanagedType.BStr)] string version, [In] short protocol, [In] short logLevel);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        int close();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        int startTransaction([In] short transactionType, [In] int amountTotal, [In] int amountPurchase, [In] short mode, [In] int amountVat = default(int), [In] int amountBonus = default(int));

        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        int startAdmin([In] short adminCode);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        int cancelRequest();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        int setManualCardData([In, MarshalAs(UnmanagedType.BStr)] string cardData);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
        int setEcrId([In, MarshalAs(UnmanagedType.BStr)] string ecrId);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        int setCashierId([In, MarshalAs(UnmanagedType.BStr)] string cashierId);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        int setEcrReceiptNum([In, MarshalAs(UnmanagedType.BStr)] string receiptNum);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        int setEcrTransactionId([In] int transactionId);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
        int setEcrLanguage([In] short language);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
        int setTransactionData([In, MarshalAs(UnmanagedType.BStr)] string data, [In] short dataType = default(short));

        // Result and state properties read by the integration. Their DispIds are taken from the
        // free range after setTransactionData; the driver's type library was not at hand.
        [DispId(14)]
        string ver { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Read-only; every property in this group has only a getter, so callers query state after
        /// a call but cannot set it.
        /// </summary>
        [DispId(15)]
        int isInBankMode { [MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(16)]
        string display { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(17)]
        int result { [MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(18)]
        int accumulator { [MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(19)]
        short issuerId { [MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(20)]
        string localModeData { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(21)]
        string printNormal { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(22)]
        string printSignature { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// The DispIds jump from 22 to 25 and later skip further values; each number must match the
        /// one the object exposes, or calls reach the wrong member.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(25)]
        int setOptConfig([In] int bitmap);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(26)]
        int setPrintWidth([In] short width);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(34)]
        void setEcrMaxPrintSize([In] short maxPrintSize);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(35)]
        int setHomeDirectory([In, MarshalAs(UnmanagedType.BStr)] string homeDirectory);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(36)]
        void setTransLogOperId([MarshalAs(UnmanagedType.BStr)] string operId);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(37)]
        void setMultiBaxNumber([MarshalAs(UnmanagedType.BStr)] string baxNumber);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(38)]
        void setAdminData([MarshalAs(UnmanagedType.BStr)] string data, short dataType, ref int retVal);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(40)]
        void getToken(int index, ref int retVal);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(41)]
        void createToken([MarshalAs(UnmanagedType.BStr)] string tokenId, [MarshalAs(UnmanagedType.BStr)] string tokenFunction, [MarshalAs(UnmanagedType.BStr)] string tokenOrigin, [MarshalAs(UnmanagedType.BStr)] string tokenScope, [MarshalAs(UnmanagedType.BStr)] string tokenType, [MarshalAs(UnmanagedType.BStr)] string tokenExpiration, [MarshalAs(UnmanagedType.BStr)] string tokenReference, [MarshalAs(UnmanagedType.BStr)] ref string pVal);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(42)]
        void createTokenRequest([MarshalAs(UnmanagedType.BStr)] string tokenId, [MarshalAs(UnmanagedType.BStr)] string tokenFunction, [MarshalAs(UnmanagedType.BStr)] string tokenScope, [MarshalAs(UnmanagedType.BStr)] string tokenExpiration, [MarshalAs(UnmanagedType.BStr)] ref string pVal);

        /// <summary>
        /// dataOffset and dataLength are passed alongside data as separate ints; this declaration
        /// does not relate them to the string's length.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(51)]
        int startTerminalDataSend([In] int dataType, [In, MarshalAs(UnmanagedType.BStr)] string data, [In] int dataOffset, [In] int dataLength);
    }

    /// <summary>
    /// This interface has the same GUID as the default interface Ipaypoint, and CoClass names
    /// paypointClass, so "new paypoint()" creates the COM object. Callers get the methods and the
    /// events through one reference.
    /// </summary>
    [ComImport, CoClass(typeof(paypointClass)), Guid("EAE05530-F70B-4A94-93F1-29E3869A1A01"), ComVisible(true)]
    public interface paypoint : Ipaypoint, IpaypointEvents_Event
    {
    }

    /// <summary>
    /// Handler signature for OnStatus; statusType is the short the COM object passes to
    /// IpaypointEvents.OnStatus.
    /// </summary>
    [ComVisible(false)]
    public delegate void IpaypointEvents_OnStatusEventHandler(short statusType);

    /// <summary>
    /// Handler signature for OnReturn, which carries no arguments.
    /// </summary>
    [ComVisible(false)]
    public delegate void IpaypointEvents_OnReturnEventHandler();

    /// <summary>
    /// InterfaceType 2 makes this a dispatch-only interface, so the COM object finds each callback
    /// by its DispId, not by vtable slot.
    /// </summary>
    [ComImport, InterfaceType(2), TypeLibType((short)4096), Guid("70E49EAB-6C5A-492F-A4A2-927CCF32915B")]
    public interface IpaypointEvents
    {
        /// <summary>
        /// DispId 1 is the call the object makes to signal OnReturn on every advised sink.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        void OnReturn();

        /// <summary>
        /// DispId 2 signals OnStatus and carries a single short argument.
        /// </summary>
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        void OnStatus(short statusType);
    }

    // Define the event sink helper class.
    [TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
    public sealed class IpaypointEvents_SinkHelper : IpaypointEvents
    {
        /// <summary>
        /// Cookie handed out by Advise; the event provider needs it later to Unadvise this exact
        /// sink.
        /// </summary>
        public int m_dwCookie;
        /// <summary>
        /// Each helper is created for one subscription, so only one of these two delegates is ever
        /// set; the other stays null.
        /// </summary>
        public IpaypointEvents_OnReturnEventHandler m_OnReturnDelegate;
        public IpaypointEvents_OnStatusEventHandler m_OnStatusDelegate;

        // Implementation of the OnReturn method on the [default, source] interface IpaypointEvents.
        public void OnReturn()
        {
            // A helper subscribed for OnStatus also receives OnReturn calls, and this null check
            // makes it ignore them.
            if (null != m_OnReturnDelegate)
            {
                m_OnReturnDelegate();
            }
        }

        // Implementation of the OnStatus method on the [default, source] interface IpaypointEvents.
        public void OnStatus(short statusType)
        {
            // Same filter as OnReturn: helpers created for OnReturn drop OnStatus calls here.
            if (null != m_OnStatusDelegate)
            {
                m_OnStatusDelegate(statusType);
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly, such as the event provider, creates helpers.
        /// </summary>
        internal IpaypointEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_OnReturnDelegate = null;
            m_OnStatusDelegate = null;
        }
    }

    // Define the IpaypointEvents_Event interface that exposes callable members from the
    // default [outgoing] interface of the coclass and also events.
    public interface IpaypointEvents_Event
    {
        /// <summary>
        /// Subscribing goes through the event provider's add accessor, which advises a new sink per
        /// handler.
        /// </summary>
        event IpaypointEvents_OnReturnEventHandler OnReturn;
        event IpaypointEvents_OnStatusEventHandler OnStatus;
    }

    // Define the IpaypointEvents_EventProvider class implementing the IpaypointEvents_Event interface.
    // This class manages the logistic of firing the events and offers a connect/disconnect mechanism for the clients.
    internal sealed partial class IpaypointEvents_EventProvider : IpaypointEvents_Event, IDisposable
    {
        // Reference to the connnection point container.
        private ComTypes.IConnectionPointContainer m_ConnectionPointContainer;

        // Array containing references to all the sink helpers.
        private ArrayList m_aEventSinkHelpers;

        // Reference to the connection point.
        private ComTypes.IConnectionPoint m_ConnectionPoint;

        // Initialize the event provider.
        private void Init()
        {

            // Filled by FindConnectionPoint with the connection point for the outgoing interface
            // identified by guidSource.
            ComTypes.IConnectionPoint pConnectionPoint;
            Guid guidSource = new Guid(new byte[] { 0xab, 0x9e, 0xe4, 0x70, 0x5a, 0x6c, 0x2f, 0x49, 0xa4, 0xa2, 0x92, 0x7c, 0xcf, 0x32, 0x91, 0x5b }); // { 70E49EAB-6C5A-492F-A4A2-927CCF32915B }
            // Needs m_ConnectionPointContainer from the constructor; a null container would fail
            // here on the first subscription.
            m_ConnectionPointContainer.FindConnectionPoint(ref guidSource, out pConnectionPoint);

            m_ConnectionPoint = (ComTypes.IConnectionPoint)pConnectionPoint;
            // A fresh empty list; this runs again after the last handler is removed, because that
            // step nulls both fields.
            m_aEventSinkHelpers = new ArrayList();
        }

        public event IpaypointEvents_OnReturnEventHandler OnReturn
        {
            // Add a new OnReturn event handler.
            add
            {
                // Add and remove both lock the provider, so Init, Advise and list updates from
                // different threads do not interleave.
                lock (this)
                {
                    // The connection point is looked up lazily, on the first add or the first add
                    // after it was released.
                    if (null == m_ConnectionPoint) Init();

                    // Create a new sink helper.
                    IpaypointEvents_SinkHelper helper = new IpaypointEvents_SinkHelper();
                    // Receives the cookie Advise assigns to this helper.
                    int cookie;
                    // Advise happens before the delegate is stored, so a callback arriving in
                    // between finds a null delegate and is dropped.
                    m_ConnectionPoint.Advise(helper, out cookie);
                    // Kept on the helper because remove needs it for Unadvise.
                    helper.m_dwCookie = cookie;
                    helper.m_OnReturnDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }

            // Remove an existing OnReturn event handler.
            remove
            {
                // Removal searches the helpers under the same lock that add uses.
                lock (this)
                {
                    // Null when nothing was ever added or the last handler was already removed, so
                    // removing is then a no-op.
                    if (null == m_aEventSinkHelpers) return;

                    // Walk the list of sink helpers to find the one with the matching handler.
                    int count = m_aEventSinkHelpers.Count;
                    // count is read once, but the loop breaks right after RemoveAt, so the index
                    // never passes the shrunk list.
                    for (int index = 0; index < count; ++index)
                    {
                        IpaypointEvents_SinkHelper helper = (IpaypointEvents_SinkHelper)m_aEventSinkHelpers[index];
                        // Delegate.Equals matches on target and method; if the same handler was
                        // added twice, each remove detaches only the first matching helper.
                        if (null != helper.m_OnReturnDelegate && helper.m_OnReturnDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            // Unadvise uses the stored cookie so the COM object stops calling this
                            // sink.
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);

                            // count is the size before removal; with count 1 the list is now
                            // empty, so the connection point is released and the next add calls
                            // Init again.
                            if (0 == count - 1)
                            {
                                // Releases this wrapper's reference to the connection point; the
                                // container reference is kept for a later Init.
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same scheme as OnReturn, but the helper carries an OnStatus delegate.
        /// </summary>
        public event IpaypointEvents_OnStatusEventHandler OnStatus
        {
            // Add a new OnStatus event handler.
            add
            {
                // Uses the same lock as the OnReturn accessors, so both events share one helper
                // list and one connection point safely.
                lock (this)
                {
                    // OnReturn and OnStatus share one connection point, so whichever is subscribed
                    // first triggers the lookup.
                    if (null == m_ConnectionPoint) Init();

                    // Create a new sink helper.
                    IpaypointEvents_SinkHelper helper = new IpaypointEvents_SinkHelper();
                    // Each subscription gets its own cookie, even for a handler already
                    // subscribed.
                    int cookie;
                    // Advise registers the helper, which then also receives OnReturn calls and
                    // skips them through its null check.
                    m_ConnectionPoint.Advise(helper, out cookie);
                    // Stored for the Unadvise call in the remove accessor.
                    helper.m_dwCookie = cookie;
                    // Assigned after Advise, with the same short window in which an early callback
                    // is dropped.
                    helper.m_OnStatusDelegate = value;
                    // The list mixes OnReturn and OnStatus helpers; remove checks only the
                    // delegate for its own event.
                    m_aEventSinkHelpers.Add(helper);
                }
            }

            // Remove an existing OnStatus event handler.
            remove
            {
                // Serialized with every add and remove on this provider.
                lock (this)
                {
                    // No list means nothing is subscribed, so there is nothing to detach.
                    if (null == m_aEventSinkHelpers) return;

                    // Walk the list of sink helpers to find the one with the matching handler.
                    int count = m_aEventSinkHelpers.Count;
                    // Removal stops at the first match, so the fixed count stays safe.
                    for (int index = 0; index < count; ++index)
                    {
                        // Helpers created for OnReturn have a null m_OnStatusDelegate and fail the
                        // next check.
                        IpaypointEvents_SinkHelper helper = (IpaypointEvents_SinkHelper)m_aEventSinkHelpers[index];
                        // Removing a handler that was never added finds no match and changes
                        // nothing.
                        if (null != helper.m_OnStatusDelegate && helper.m_OnStatusDelegate.Equals(value))
                        {
                            // Dropped from the list before Unadvise, so the list reflects only
                            // live subscriptions.
                            m_aEventSinkHelpers.RemoveAt(index);
                            // The cookie ends only this helper's subscription; other helpers on
                            // the same connection point stay advised.
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);

                            // Fires only when the removed helper was the last of either event,
                            // since the count covers both kinds.
                            if (0 == count - 1)
                            {
                                // After this, m_ConnectionPoint is null and the next add of either
                                // event runs Init again.
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        // IpaypointEvents_EventProvider constructor.
        public IpaypointEvents_EventProvider(Object pConnectionPointContainer)
        {
            // Casting the runtime wrapper queries the object for IConnectionPointContainer; an
            // object without it fails this cast, so no provider is created.
            m_ConnectionPointContainer = (ComTypes.IConnectionPointContainer)pConnectionPointContainer;
        }

        /// <summary>
        /// Standard dispose pattern: the bool overload does the cleanup and SuppressFinalize
        /// removes the finalizer cost afterward.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
