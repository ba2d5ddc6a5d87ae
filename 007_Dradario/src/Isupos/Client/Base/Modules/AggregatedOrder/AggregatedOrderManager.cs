/*
 * Keeps one process-wide instance that tracks parked orders on the backend, refreshes a list of
 * open orders on a background thread, and records the locks this client holds in a local cache
 * database. Every public static member forwards to that instance. Checking out an order locks it
 * on the backend and stores its update token locally. Later updates, releases and deletes read
 * that stored token, and on success they replace or remove it. Most mutating calls set
 * _forceUpdate under _theKraken, which ends the loader's wait early so it refetches. Registered
 * callbacks run after an order is parked and after the open-order list changes.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.WebAPI.AggregatedOrders;
using FenviFen.AggregatedOrders;
using ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl;
using ralveRex.Lib.Std.RestApiClient;


namespace Dradario.Isupos.Client.Base.Modules.AggregatedOrder
{
    public class AggregatedOrderManager
    {
        private static readonly ILog Log =  LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        /// <summary>
        /// Created when the type is initialised; all static members work on this one object, so its
        /// state is shared across the process.
        /// </summary>
        private static readonly AggregatedOrderManager Instance = new AggregatedOrderManager();

        private Thread _workerThread;

        /// <summary>
        /// Set and read under _theKraken; the loader copies it into a local variable once per 500
        /// ms wait step.
        /// </summary>
        private volatile bool _isRunning;

        /// <summary>
        /// Guards _updateFrequency only, so changing the interval never waits on the loader's
        /// _theKraken section.
        /// </summary>
        private readonly object _davyJonesLocker = new object();
        /// <summary>
        /// Guards _isRunning and _forceUpdate, which the loader reads together at each wait step.
        /// </summary>
        private readonly object _theKraken = new object();
        /// <summary>
        /// Counted in 500 ms sleep steps, not seconds: the default 600 means about 300 seconds
        /// between fetches.
        /// </summary>
        private int _updateFrequency = 600;
        /// <summary>
        /// One-shot request for an early refetch; the loader clears it when it acts on it.
        /// </summary>
        private bool _forceUpdate;

        /// <summary>
        /// Holds the order locks (id and update token) this client has taken; Start's release pass
        /// and the update, release and delete paths all read from it.
        /// </summary>
        private readonly CacheDatabase _db;
        private readonly AggregatedOrderList _openOrders = new AggregatedOrderList();
        /// <summary>
        /// Every assignment to OnUpdatedOrders appends here; nothing removes entries, and a
        /// delegate added twice runs twice.
        /// </summary>
        private readonly List<Action> _onAppsUpdated = new List<Action>();

        private Action _onParked;
        private Action _onResumed;
        /// <summary>
        /// Action raised when user presses the "Park order" button
        /// </summary>
        public static Action OnParkedAction
        {
            // Replaces any earlier handler, so only one park handler is kept.
            set { Instance._onParked = value; }
        }

        /// <summary>
        /// Action raised when user presses the "Get order" button
        /// </summary>
        public static Action OnResumedAction
        {
            set { Instance._onResumed = value; }
        }

        /// <summary>
        /// Action raised when the collection of open orders has been updated
        /// </summary>
        public static Action OnUpdatedOrders
        {
            set { Instance._onAppsUpdated.Add(value); }
        }

        /// <summary>
        /// Raise OnResumedAction
        /// </summary>
        public static void RaiseOnResumed()
        {
            Instance._onResumed?.Invoke();
        }

        /// <summary>
        /// Start background process that loads AggregatedOrders
        /// </summary>
        public static void Start()
        {
            Instance.StartOrderLoader();
            // Any lock still recorded locally from an earlier run is unlocked on the backend and,
            // once that succeeds, removed. This runs on its own background thread, so Start returns before the
            // unlocking finishes.
            Instance.ReleaseAll();
        }

        /// <summary>
        /// Stops background process that loads AggregatedOrders
        /// </summary>
        public static void Stop()
        {
            Instance.StopOrderLoader();
        }

        /// <summary>
        /// Closes AggregatedOrders
        /// </summary>
        /// <param name="orderId">Id of the order</param>
        /// <returns>`true` if order was closed, `false` otherwise</returns>
        public static bool Close(string orderId)
        {
            // Needs a lock recorded by an earlier CheckoutOrder; without one it returns false and
            // the backend is not contacted.
            return Instance.DeleteOrder(orderId);
        }

        /// <summary>
        /// Forcebly closes AggregatedOrders
        /// </summary>
        /// <param name="orderId">Id of the order</param>
        /// <param name="updateToken">Update token of the order</param>
        /// <returns>`true` if order was closed, `false` otherwise</returns>
        public static bool ForceDelete(string orderId, string updateToken)
        {
            // Skips the local lock cache: the caller's id and token go straight to the backend,
            // and no cached lock is removed.
            return Instance.ForceDeleteOrder(orderId, updateToken);
        }

        /// <summary>
        /// Forcebly releases AggregatedOrders
        /// </summary>
        /// <param name="orderId">Id of the order</param>
        /// <param name="updateToken">Update token of the order</param>
        /// <returns>`true` if order was released, `false` otherwise</returns>
        public static bool ForceRelease(string orderId, string updateToken)
        {
            return Instance.ForceReleaseOrder(orderId, updateToken);
        }


        /// <summary>
        /// Fetches order from backend
        /// </summary>
        /// <param name="orderId">Id of the order</param>
        /// <returns>Order if successful, otherwise `null`</returns>
        public static Data.WebAPI.AggregatedOrders.AggregatedOrder CheckoutOrder(string orderId)
        {
            // Returns null when the order is missing, is not Idle, or the backend refuses the
            // lock.
            return Instance.LockOrder(orderId);
        }

        /// <summary>
        /// Release AggregatedOrder
        /// </summary>
        /// <param name="orderId">Id of the order</param>
        /// <returns>True if program believes the order was successfully released</returns>
        public static bool Release(string orderId)
        {
            // Returns false when this client has no recorded lock for the id; an early refetch is
            // requested either way.
            return Instance.ReleaseOne(orderId);
        }

        /// <summary>
        /// GetOrderData from API and return it
        /// </summary>
        public static Data.WebAPI.AggregatedOrders.AggregatedOrder GetOrder(string orderId)
        {
            // Takes no lock and leaves the local cache unchanged.
            return Instance.LoadOrder(orderId);
        }


        /// <summary>
        /// Saves Receipt as a new AggregatedOrder
        /// </summary>
        /// <param name="receipt">Receipt object</param>
        /// <returns>Order object if successful, otherwise `null`</returns>
        public static Data.WebAPI.AggregatedOrders.AggregatedOrder CheckInNewOrderFromReceipt(ReceiptEntry receipt)
        {
            // Both the mapping and the create call run inside Connector.ThreadWrapper.Run; only a
            // non-null created order triggers the park handler.
            var newOrder = Connector.ThreadWrapper.Run( () =>
            {
                var aggregatedOrder = AggregatedOrderMapper.ToAggregatedOrder(receipt);
                return Connector.Instance.CreateOrder(aggregatedOrder);
            });
            if (newOrder != null)
            {
                var onParked = Instance._onParked;
                if (onParked == null)
                    return newOrder;
                onParked.Invoke();
            }
            return newOrder;
        }
        /// <summary>
        /// Saves Order as a new AggregatedOrder
        /// </summary>
        /// <param name="order">AggregatedOrder object</param>
        /// <returns>Order object if successful, otherwise `null`</returns>
        public static Data.WebAPI.AggregatedOrders.AggregatedOrder CheckInNewOrder(Data.WebAPI.AggregatedOrders.AggregatedOrder order, bool notify = true)
        {
            // With notify set to false, the park handler is not run.
            var newOrder = Connector.ThreadWrapper.Run( () => Connector.Instance.CreateOrder(order));
            if (notify && newOrder != null)
                Instance._onParked?.Invoke();
            return newOrder;
        }

        /// <summary>
        /// Saves Order
        /// </summary>
        /// <param name="order">AggregatedOrder object</param>
        /// <returns>Order object if successful, otherwise `null`</returns>
        public static Data.WebAPI.AggregatedOrders.AggregatedOrder CheckInOrder(Data.WebAPI.AggregatedOrders.AggregatedOrder order)
        {
            var newOrder = Instance.UpdateAndCheckInOrder(order);
            if (newOrder != null)
            {
                var onParked = Instance._onParked;
                if (onParked == null)
                    return newOrder;
                onParked.Invoke();
            }
            return newOrder;
        }

        /// <summary>
        /// Update and release order
        /// </summary>
        public static Data.WebAPI.AggregatedOrders.AggregatedOrder UpdateAndCheckinOrderFromReceipt(ReceiptEntry receipt)
        {
            return Instance.UpdateAndCheckinOrder(receipt);
        }

        /// <summary>
        /// Adds a modified Entry to an existing order
        /// </summary>
        /// <param name="orderId">GUID of said order</param>
        /// <param name="receipt">The changed entry</param>
        public static Data.WebAPI.AggregatedOrders.AggregatedOrder AddFromReceiptToExistingOrder(string orderId, ReceiptEntry receipt)
        {
            return Instance.AddToExistingOrder(orderId, receipt);
        }

        /// <summary>
        /// Adds a modified Entry to an existing order
        /// </summary>
        /// <param name="orderId">GUID of said order</param>
        /// <param name="order">The changed entry</param>
        public static Data.WebAPI.AggregatedOrders.AggregatedOrder AddFromOrderToExistingOrder(string orderId, Data.WebAPI.AggregatedOrders.AggregatedOrder order)
        {
            return Instance.AddToExistingOrder(orderId, order);
        }

        /// <summary>
        /// Sets the order auto update frequency in seconds
        /// </summary>
        public static void SetUpdateFrequency(int seconds)
        {
            // The loader sleeps 500 ms per step, so the step count is seconds times two:
            // SetUpdateFrequency(60) gives 120 steps, which is about 60 seconds.
            Instance.UpdateFrequency = seconds * 2;
        }

        public static void UpdateFromApps()
        {
            // Only sets the flag; the refetch runs on the loader thread when it next checks the
            // flag, within about 500 ms.
            Instance.ForceReloadFromApps();
        }
        
        public static bool LockedByMe(string orderId)
        {
            // Answers from the local lock cache only and does not ask the backend.
            return Instance._db.AllLocks().Count(e => e.Id == orderId) > 0;
        }

        public static List<Data.WebAPI.AggregatedOrders.AggregatedOrder> OpenOrders => Instance._openOrders.ToList();

        protected int UpdateFrequency
        {
            get
            {
                lock (_davyJonesLocker)
                {
                    return _updateFrequency;
                }
            }
            set
            {
                lock (_davyJonesLocker)
                {
                    _updateFrequency = value;
                }
            }
        }

        protected void StartOrderLoader()
        {
            // A second Start while the thread reference is set creates no new thread.
            if (_workerThread == null)
            {
                Log.Debug("Requesting to start background data loader for AggregatedOrders");
                lock (_theKraken)
                {
                    // A background thread does not keep the process alive at exit.
                    _workerThread = new Thread(() => { LoadOrders(); }) {IsBackground = true};
                    _workerThread.Start();
                    _isRunning = true;
                }
            }
        }

        protected void StopOrderLoader()
        {
            if (_workerThread != null)
            {
                Log.Debug("Requesting to stop background data loader for AggregatedOrders");
                lock (_theKraken)
                {
                    // The loader sees this at its next 500 ms step and leaves its loop.
                    _isRunning = false;
                }
                _workerThread.Join();
                // Clearing the reference lets a later Start create a fresh thread.
                _workerThread = null;
            }
        }

        private AggregatedOrderManager()
        {
            _db = new CacheDatabase();
        }

        /// <summary>
        /// Each pass fetches all orders, fills in their booked payments, syncs them into
        /// _openOrders and, if the list reports changes, runs each update callback in registration
        /// order. An exception in a pass is logged and ends that pass, but the wait loop still
        /// runs, so one failed fetch does not stop later ones.
        /// </summary>
        private async Task LoadOrders()
        {
            Log.Debug("Background data loader for AggregatedOrders started");
            
            var canIRun = true;
            while (canIRun)
            {
                try
                {
                    var orders = Connector.Instance.GetOrders();
                    
                    orders = await AddBookedPayments(orders);
                    
                    _openOrders.SyncRange(orders);
                    if (_openOrders.HasChanges)
                    {
                        Log.Debug("Collecton of AggregatedOrders has been updated");
                        // All is used as a loop here: the lambda always returns true, so every
                        // callback runs unless one throws, which skips the rest and goes to the
                        // catch.
                        _onAppsUpdated.All(a =>
                        {
                            a();
                            return true;
                        });
                    }
                }
                catch (Exception e)
                {
                    Log.Fatal(e);
                }

                // UpdateFrequency is read again at every step, so a changed interval takes effect
                // during the current wait.
                for (var i = 0; i < UpdateFrequency; i++)
                {
                    Thread.Sleep(500);
                    lock (_theKraken)
                    {
                        canIRun = _isRunning;
                        if (_forceUpdate)
                        {
                            // Setting i to the limit ends the loop after the increment. For
                            // example, with 600 steps and the flag seen at i = 10, i becomes 600,
                            // then 601, and the next fetch starts.
                            i = UpdateFrequency;
                            _forceUpdate = false;
                        }
                    }
                    // A false canIRun also ends the outer while loop, so the loader stops within
                    // about 500 ms.
                    if (!canIRun)
                        break;
                }
            }
            Log.Debug("Background data loader for AggregatedOrders has stopped");
        }

        private async Task<ICollection<Data.WebAPI.AggregatedOrders.AggregatedOrder>> AddBookedPayments(ICollection<Data.WebAPI.AggregatedOrders.AggregatedOrder> data)
        {
            // Payments are fetched order by order, one at a time; the same collection comes back
            // with its orders changed in place.
            foreach (var order in data)
            {
                await AddBookedPayments(order);
            }

            return data;
        }
        
        private static async Task AddBookedPayments(Data.WebAPI.AggregatedOrders.AggregatedOrder order)
        {
            // not bnpl order / no booked payments - nothing more to do
            if (order.BookedPaymentIds is not { Count: > 0 })
                return;

            // A new connector and new settings are built for each order, so a changed setting
            // applies from the next fetch.
            var bnplConnector = new SoldatixBnplConnector(BuildSoldatixBnplSettings());
            var bookedPayments = new List<ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl.Models.BookedPayment>();
            foreach (var bookedPaymentId in order.BookedPaymentIds)
            {
                var response = await bnplConnector.GetPayment(bookedPaymentId);
                // A failed or null response skips that id without notice, so the order can end up
                // with fewer payments than ids.
                if (response?.Success == true)
                    bookedPayments.Add(response.BookedPayment);
            }
            
            // The enum casts map by numeric value, so both enum sets must keep matching numbers;
            // only the payments that were fetched successfully are passed on.
            order.SetBookedPayments(bookedPayments.Select(s => new BookedPaymentData(
                s.Id, 
                (BookedPaymentData.PaymentTypes)s.PaymentType, 
                s.OrderReference,
                (BookedPaymentData.OrderReferenceTypes)s.OrderReferenceType, 
                (BookedPaymentData.States)s.State,
                s.Amount,
                s.CurrencyCode,
                s.CreatedTime, 
                s.ModifiedTime)));
        }
        
        /// <summary>
        /// Basic authentication built from the CentralService settings; a missing setting becomes
        /// an empty string, not an error.
        /// </summary>
        private static SoldatixBnplSettings BuildSoldatixBnplSettings()
            => new(
                Cashier.GetSetting("CentralServiceUrl", ""),
                new ClientAuthentication
                {
                    AuthenticationType = AuthenticationType.Basic,
                    Username = Cashier.GetSetting("CentralServiceUsername", ""),
                    Password = Cashier.GetSetting("CentralServicePassword", "")
                });

        private Data.WebAPI.AggregatedOrders.AggregatedOrder LockOrder(string orderId)
        {
            Data.WebAPI.AggregatedOrders.AggregatedOrder myOrder = null;
            var order = LoadOrder(orderId);
            // Only Idle orders are locked; a null order also fails this comparison.
            if (order?.AggregatedOrderState == AggregatedOrderState.Idle)
            {
                // The lock comes from the order just loaded, so it carries that order's current
                // update token.
                var newLock = Connector.ThreadWrapper.Run(() => Connector.Instance.LockOrder(order.ToOrderLock()));
                if (newLock != null)
                {
                    // Stored before the reload, so the token that later updates, releases and
                    // deletes use is the one the backend issued for this lock.
                    _db.UpsertLock(newLock);
                    // Reloaded so the returned order shows its locked state; if this reload
                    // returns null, the lock stays stored but the caller gets null.
                    myOrder = LoadOrder(orderId);
                    lock (_theKraken)
                    {
                        _forceUpdate = true;
                    }
                }
            }

            return myOrder;
        }

        private void ReleaseAll()
        {
            // Runs off the calling thread; a lock whose unlock fails stays in the cache and is
            // tried again at the next Start.
            new Thread(() =>
            {
                var allLocks = _db.AllLocks();
                foreach (var itm in allLocks)
                {
                    if (Connector.Instance.UnlockOrder(itm))
                        _db.RemoveLock(itm.Id);
                }
            }) {IsBackground = true}.Start();
        }
        private bool ReleaseOne(string orderId)
        {
            var ret = false;
            var orderLock = _db.GetLock(orderId);
            if (orderLock != null)
            {
                // The cache entry is removed only after the backend confirms, so a failed unlock
                // can be retried.
                ret = Connector.ThreadWrapper.Run(() => Connector.Instance.UnlockOrder(orderLock));
                if (ret)
                {
                    _db.RemoveLock(orderLock.Id);
                }
            }
            // A refetch is requested even when nothing was unlocked.
            lock (_theKraken)
            {
                _forceUpdate = true;
            }
            return ret;
        }
        private bool ForceReleaseOrder(string orderId, string updateToken)
        {
            var ret = false;
            var orderLock = new AggregatedOrderLock
            {
                Id = orderId,
                UpdateToken = updateToken
            };
            // The local cache is not touched here, so a matching cached lock stays in place.
            ret = Connector.ThreadWrapper.Run(() => Connector.Instance.UnlockOrder(orderLock));
            lock (_theKraken)
            {
                _forceUpdate = true;
            }
            return ret;
        }

        private bool DeleteOrder(string orderId)
        {
            var ret = false;
            var orderLock = _db.GetLock(orderId);
            if (orderLock != null)
            {
                // Deleting needs the stored lock token, as releasing does; a successful delete
                // also drops the cached lock.
                ret = Connector.ThreadWrapper.Run(() => Connector.Instance.DeleteOrder(orderLock));
                if (ret)
                {
                    _db.RemoveLock(orderLock.Id);
                }
            }
            lock (_theKraken)
            {
                _forceUpdate = true;
            }
            return ret;
        }
        private bool ForceDeleteOrder(string orderId, string updateToken)
        {
            var ret = false;
            var orderLock = new AggregatedOrderLock
            {
                Id = orderId,
                UpdateToken = updateToken
            };
            ret = Connector.ThreadWrapper.Run(() => Connector.Instance.DeleteOrder(orderLock));
            lock (_theKraken)
            {
                _forceUpdate = true;
            }
            return ret;
        }

        private void ForceReloadFromApps()
        {
            lock (_theKraken)
            {
                _forceUpdate = true;
            }
        }

        private Data.WebAPI.AggregatedOrders.AggregatedOrder LoadOrder(string orderId)
        {
            // The fetch runs on the thread pool while the caller blocks on Wait; a failure
            // surfaces as an AggregateException from Wait.
            var task = Task.Run(async () =>
            {
                var orderItem = Connector.Instance.GetOrder(orderId);
                if (orderItem == null)
                    return null;
                
                await AddBookedPayments(orderItem);
                return orderItem;
            });
            task.Wait();
            return task.Result;
        }

        private Data.WebAPI.AggregatedOrders.AggregatedOrder UpdateAndCheckinOrder(ReceiptEntry receipt)
        {
            var updateOrder = AggregatedOrderMapper.ToAggregatedOrder(receipt);
            // Without a Guid there is no existing order to update, so null is returned and nothing
            // is sent.
            if (updateOrder != null && !string.IsNullOrWhiteSpace(updateOrder.Guid))
            {
                return UpdateAndCheckInOrder(updateOrder);
            }
            return null;
        }
        private Data.WebAPI.AggregatedOrders.AggregatedOrder UpdateAndCheckInOrder(Data.WebAPI.AggregatedOrders.AggregatedOrder order)
        {
            // Uses the lock stored at checkout; if the cache has none, a null lock is passed to
            // UpdateOrder.
            var orderLock = _db.GetLock(order.Guid);
            var updatedOrder = Connector.ThreadWrapper.Run( () => Connector.Instance.UpdateOrder(orderLock, order));
            if (updatedOrder != null)
            {
                // The updated order carries a new update token; storing it first lets ReleaseOne
                // unlock with the current token.
                var newLock = new AggregatedOrderLock
                {
                    Id = updatedOrder.Guid,
                    UpdateToken = updatedOrder.UpdateToken
                };
                _db.UpsertLock(newLock);
                // The release result is ignored: the update stays saved even if the unlock fails,
                // and the lock then stays cached for a later release.
                ReleaseOne(updatedOrder.Guid);
                _onParked?.Invoke();
            }
            return updatedOrder;
        }

        private Data.WebAPI.AggregatedOrders.AggregatedOrder AddToExistingOrder(string orderId, ReceiptEntry receipt)
        {
            // Adding requires locking the order first; a missing or non-Idle order gives null and
            // no change.
            var order = LockOrder(orderId);
            if (order != null)
            {
                // Merged locally, then sent with the lock that LockOrder just stored.
                order = AggregatedOrderMapper.AddToOrder(order, receipt);
                var orderLock = _db.GetLock(order.Guid);
                order = Connector.ThreadWrapper.Run(() => Connector.Instance.UpdateOrder(orderLock, order));
                // If the update fails, null is returned and the lock stays cached for Release or
                // the next Start's release pass.
                if (order != null)
                {
                    var newLock = new AggregatedOrderLock
                    {
                        Id = order.Guid,
                        UpdateToken = order.UpdateToken
                    };
                    _db.UpsertLock(newLock);
                    ReleaseOne(order.Guid);
                    _onParked?.Invoke();
                }
            }
            return order;
        }
        /// <summary>
        /// Same flow as the receipt overload, except that another order's contents are merged in.
        /// </summary>
        private Data.WebAPI.AggregatedOrders.AggregatedOrder AddToExistingOrder(string orderId, Data.WebAPI.AggregatedOrders.AggregatedOrder fromOrder)
        {
            var order = LockOrder(orderId);
            if (order != null)
            {
                order = AggregatedOrderMapper.AddToOrder(order, fromOrder);
                var orderLock = _db.GetLock(order.Guid);
                order = Connector.ThreadWrapper.Run(() => Connector.Instance.UpdateOrder(orderLock, order));
                if (order != null)
                {
                    var newLock = new AggregatedOrderLock
                    {
                        Id = order.Guid,
                        UpdateToken = order.UpdateToken
                    };
                    _db.UpsertLock(newLock);
                    ReleaseOne(order.Guid);
                    _onParked?.Invoke();
                }
            }
            return order;
        }
    }
}
