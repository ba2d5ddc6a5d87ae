/*
 * Talks to a central service's REST API for aggregated orders, reading the base URL and Basic
 * credentials from cashier settings on every request. Each public method builds a RestApiClient,
 * blocks on its task's Result, and turns failures into an empty list, null or false plus a log
 * entry instead of throwing. LockOrder returns a lock holding the server's Id and UpdateToken, and
 * that lock is then passed to UpdateOrder, UnlockOrder or DeleteOrder. GetOrders, LockOrder,
 * UnlockOrder and DeleteOrder return early when the central service is inactive; GetOrder,
 * CreateOrder and UpdateOrder send their request regardless.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Threading;
using ralveRex.Lib.Std.RestApiClient;
using Translation = Dradario.Bribera.Translation.Manager;
using WC = Dradario.Isupos.Client.Base.Data.WebAPI.AggregatedOrders;

namespace Dradario.Isupos.Client.Base.Modules.AggregatedOrder
{
    public class Connector
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Created on the first read of Instance and reused for every later call; the connector
        /// holds no per-request state of its own.
        /// </summary>
        private static Connector _instance;
        public static Connector Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Connector();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Built anew on each access, so changed username or password settings apply to the next
        /// request; a missing setting falls back to an empty string.
        /// </summary>
        private ClientAuthentication Auth
        {
            get
            {
                return new ClientAuthentication()
                {
                    AuthenticationType = AuthenticationType.Basic,
                    Username = Cashier.GetSetting("CentralServiceUsername", ""),
                    Password = Cashier.GetSetting("CentralServicePassword", "")
                };
            }
        }

        /// <summary>
        /// Joins the setting and the path with one slash, e.g. a base of "X" and
        /// "api/v2/aggregatedorders/abc" gives "X/api/v2/aggregatedorders/abc"; nothing is trimmed,
        /// so a base ending in a slash yields two.
        /// </summary>
        private string Uri(string controllerUri)
        {
            return $"{Cashier.GetSetting<string>("CentralServiceUrl", "https://internal.example")}/{controllerUri}";
        }

        private static bool AppsEnabled
        {
            get
            {
                return Cashier.IsCentralServiceActive;
            }
        }

        /// <summary>
        /// Identifies this cashier to the server in lock and update requests: the current user's
        /// full name followed by the translated word and the cashier number in parentheses.
        /// </summary>
        private string LockedBy
        {
            get
            {
                return $"{Cashier.DS.CurrentUser.Fullname} ({Translation.Tr("Kassa")} {Cashier.GetSettingString("CashierNumber")})";
            }
        }

        /// <summary>
        /// Gets a collection of all AggregatedOrders
        /// </summary>
        /// <returns></returns>
        public ICollection<WC.AggregatedOrder> GetOrders()
        {
            // Callers get an empty list rather than null when the central service is inactive.
            if(!AppsEnabled)
            {
                return new List<WC.AggregatedOrder>();
            }

            List<WC.AggregatedOrder> aggregatedOrders = new List<WC.AggregatedOrder>();

            bool getMore = true;
            // Pages are zero-based; pageSize is only what is asked for, while the stop test below
            // uses the page size the server reports.
            int page = 0;
            int pageSize = 100;
            while (getMore)
            {
                string uri = Uri($"api/v2/aggregatedorders?page={page}&pageSize={pageSize}");
                try
                {
                    WC.AggregatedOrdersResult posResult = new RestApiClient<WC.AggregatedOrdersResult>(uri, Auth).Get().Result;
                    // A null result, a null list or an empty page ends the loop, which also stops
                    // paging when the server returns fewer pages than Total suggests.
                    if (posResult != null && posResult.list != null && posResult.list.Count > 0)
                    {
                        foreach (WC.AggregatedOrderResult posRes in posResult.list)
                        {
                            aggregatedOrders.Add(posRes.AggregatedOrder);
                        }

                        page++;

                        // With Total 250 and PageSize 100: after the first page 1*100 < 250, after
                        // the second 200 < 250, after the third 300 >= 250, so three requests are
                        // made.
                        if ((page * posResult.PageSize) >= posResult.Total)
                        {
                            getMore = false;
                        }
                    }
                    else
                    {
                        getMore = false;
                    }
                }
                catch (Exception ex)
                {
                    // A failed page stops paging but keeps the orders already gathered, so the
                    // caller may receive a partial list without any sign of the error.
                    log.Error(ex);
                    getMore = false;
                }
            }

            return aggregatedOrders;
        }

        /// <summary>
        /// Get an AggregatedOrder by the orders Guid.
        /// </summary>
        /// <param name="orderId">Orders Guid.</param>
        /// <returns></returns>
        public WC.AggregatedOrder GetOrder(string orderId)
        {
            WC.AggregatedOrder order = null;

            string uri = Uri($"api/v2/aggregatedorders/{orderId}");
            try
            {
                WC.AggregatedOrderResult posResult = new RestApiClient<WC.AggregatedOrderResult>(uri, Auth).Get().Result;
                // The order is returned only when the server reports Success; any other outcome,
                // including an exception, leaves null.
                if (posResult != null && posResult.AggregatedOrder != null && posResult.Success)
                {
                    // HandleDecimals is applied here only; orders from GetOrders, CreateOrder and
                    // UpdateOrder are passed on as the server sent them.
                    order = posResult.AggregatedOrder.HandleDecimals();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return order;
        }

        /// <summary>
        /// Takes an AggregatedOrderLock and turns it into a locked order on aggregated_orders table. 
        /// </summary>
        /// <param name="orderLock">AggregatedOrderLock to be locked.</param>
        /// <returns></returns>
        public WC.AggregatedOrderLock LockOrder(WC.AggregatedOrderLock orderLock)
        {
            if(AppsEnabled == false)
            {
                return null;
            }

            WC.AggregatedOrderLock returnValue = null;

            // The client is created outside the try block so that its StatusCode can still be read
            // in the catch block to choose how the failure is logged.
            var client = new RestApiClient<WC.AggregatedOrderLockRequest, WC.AggregatedOrderLockResult>(Uri($"api/v2/aggregatedorders/lock/{orderLock.Id}"), Auth, false, true, true);
            try
            {
                // The request carries LockedBy so the server can record which user and cashier
                // holds the lock.
                WC.AggregatedOrderLockResult posResult = client.Post(orderLock.ToLockRequest(LockedBy)).Result;
                if (posResult != null && posResult.Success)
                {
                    // Only Id and UpdateToken are copied from the response; this pair is what the
                    // later update, unlock and delete calls send back.
                    returnValue = new WC.AggregatedOrderLock()
                    {
                        Id = posResult.Id,
                        UpdateToken = posResult.UpdateToken,
                    };
                }
            }
            catch (Exception ex)
            {
                // Every failure path returns null; the status code only picks the log level, and
                // NotFound is not treated as success here, unlike in UnlockOrder and DeleteOrder.
                switch (client.StatusCode)
                {
                    case HttpStatusCode.Conflict:
                        log.WarnFormat("Unable to unlock AggregatedOrder {0}. Result: {1}", orderLock.Id, ex.InnerException.InnerException);
                        break;
                    case HttpStatusCode.NotFound:
                        log.WarnFormat("AggregatedOrder {0} does't exist. Unlock will be concidered as completed.", orderLock.Id);
                        break;
                    case HttpStatusCode.BadGateway:
                    case HttpStatusCode.GatewayTimeout:
                        log.Fatal(ex);
                        break;
                    default:
                        log.Error(ex);
                        break;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Creates a new AggregatedOrder and locks it on the server
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        public WC.AggregatedOrder CreateOrder(WC.AggregatedOrder order)
        {
            WC.AggregatedOrder returnValue = null;

            string uri = Uri($"api/v2/aggregatedorders/");
            try
            {
                // This client is built with different constructor flags from the lock, unlock and
                // delete clients.
                RestApiClient<WC.AggregatedOrder, WC.AggregatedOrderResult> restApiClient = new RestApiClient<WC.AggregatedOrder, WC.AggregatedOrderResult>(uri, Auth, true, true, true);
                WC.AggregatedOrderResult posResult = restApiClient.Post(order).Result;
                // Null is returned unless the server reports Success and includes the created
                // order; exceptions are logged and also give null.
                if (posResult != null && posResult.AggregatedOrder != null && posResult.Success)
                {
                    returnValue = posResult.AggregatedOrder;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Updates an AggregatedOrder and saves any changes to the order.
        /// </summary>
        /// <param name="orderLock">Should be the AggregatedOrderLock that LockOrder method returned.</param>
        /// <param name="order"></param>
        /// <returns></returns>
        public WC.AggregatedOrder UpdateOrder(WC.AggregatedOrderLock orderLock, WC.AggregatedOrder order)
        {
            WC.AggregatedOrder returnValue = null;

            // The order's Guid goes into the URL, while the lock details are combined with the
            // order into the request body through ToAggregatedOrder.
            string uri = Uri($"api/v2/aggregatedorders/{order.Guid}");

            try
            {
                RestApiClient<WC.AggregatedOrder, WC.AggregatedOrderResult> restApiClient = new RestApiClient<WC.AggregatedOrder, WC.AggregatedOrderResult>(uri, Auth, true, true, true);
                WC.AggregatedOrderResult posResult = restApiClient.Put(orderLock.ToAggregatedOrder(LockedBy, order)).Result;
                // Returns the server's copy of the saved order, not the order that was passed in;
                // null means the update failed or threw.
                if (posResult != null && posResult.AggregatedOrder != null && posResult.Success)
                {
                    returnValue = posResult.AggregatedOrder;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Unlocks an AggregatedOrder so it's no longer locked, and other clients may lock it.
        /// </summary>
        /// <param name="orderLock">Should be the AggregatedOrderLock that LockOrder method returned.</param>
        public bool UnlockOrder(WC.AggregatedOrderLock orderLock)
        {
            if (!AppsEnabled)
            {
                return false;
            }

            bool success = false;

            // As in LockOrder, the client lives outside the try block so the catch block can
            // branch on the HTTP status of the failed call.
            var client = new RestApiClient<WC.AggregatedOrderLock, WC.AggregatedOrderDeleteResult>(Uri($"api/v2/aggregatedorders/unlock/{orderLock.Id}"), Auth, false, true, true);
            try
            {
                WC.AggregatedOrderDeleteResult posResult = client.Post(orderLock).Result;
                // The server's Success flag decides the result when the call completes without an
                // exception.
                success = posResult.Success;
            }
            catch (Exception ex)
            {
                switch (client.StatusCode)
                {
                    case HttpStatusCode.Conflict:
                        log.WarnFormat("Unable to unlock AggregatedOrder {0}. Result: {1}", orderLock.Id, ex.InnerException.InnerException);
                        break;
                    case HttpStatusCode.NotFound:
                        log.WarnFormat("AggregatedOrder {0} does't exist. Unlock will be concidered as completed.", orderLock.Id);
                        // A missing order is reported as a successful unlock, since there is no
                        // longer anything left locked.
                        success = true;
                        break;
                    case HttpStatusCode.BadGateway:
                    case HttpStatusCode.GatewayTimeout:
                        log.Fatal(ex);
                        break;
                    default:
                        log.Error(ex);
                        break;
                }
            }

            return success;
        }

        /// <summary>
        /// Delete AggregatedOrder
        /// </summary>
        /// <param name="orderLock"></param>
        /// <returns></returns>
        public bool DeleteOrder(WC.AggregatedOrderLock orderLock)
        {
            if (!AppsEnabled)
            {
                return false;
            }

            bool success = false;

            // The delete is sent as a POST to a delete path carrying the lock, so the server
            // receives the same Id and UpdateToken as for an unlock.
            var client = new RestApiClient<WC.AggregatedOrderLock, WC.AggregatedOrderDeleteResult>(Uri($"api/v2/aggregatedorders/delete/{orderLock.Id}"), Auth, false, true, true);
            try
            {
                WC.AggregatedOrderDeleteResult posResult = client.Post(orderLock).Result;
                success = posResult.Success;
            }
            catch (Exception ex)
            {
                switch (client.StatusCode)
                {
                    case HttpStatusCode.Conflict:
                        log.WarnFormat("Unable to delete AggregatedOrder {0}. Result: {1}", orderLock.Id, ex.InnerException.InnerException);
                        break;
                    case HttpStatusCode.NotFound:
                        log.WarnFormat("AggregatedOrder {0} does't exist. Delete will be concidered as completed.", orderLock.Id);
                        // A missing order counts as deleted, so callers can treat repeated deletes
                        // as done.
                        success = true;
                        break;
                    case HttpStatusCode.BadGateway:
                    case HttpStatusCode.GatewayTimeout:
                        // Gateway failures are logged at Fatal level, but the method still returns
                        // false instead of throwing.
                        log.Fatal(ex);
                        break;
                    default:
                        log.Error(ex);
                        break;
                }
            }

            return success;
        }

        /// <summary>
        /// Small helper that runs a RestApi call on a separate thread and waits for it to return its result.
        /// </summary>
        internal class ThreadWrapper
        {
            /// <summary>
            /// Runs func on a new background thread and blocks the caller with Join until it
            /// finishes; the value written to result by the thread is read only after Join returns.
            /// Being a background thread, it does not keep the process alive on exit.
            /// </summary>
            public static T Run<T>(Func<T> func)
            {
                T result = default(T);

                Thread thread = new Thread(() =>
                {
                    result = func.Invoke();
                })
                {
                    IsBackground = true
                };
                thread.Start();
                thread.Join();

                return result;
            }
        }
    }
}
