using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.WebAPI;
using FenviFen.Order;
using log4net;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Dradario.Isupos.Client.Base.Modules.Orders
{
    /// <summary>
    /// Common ground of the Apps order managers (booking, service, Apps and ticket orders): the
    /// order's guid, the central server's address, the customer lookup, and the file cache of
    /// closes the server did not take, which a background resender sends again.
    /// </summary>
    public abstract class OrderManager
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(OrderManager));

        private const string CACHE_FOLDER = "OrderCloseCache";
        private const int RESEND_INTERVAL_MS = 5 * 60 * 1000;
        private static Timer resender;
        private static int resending;

        protected OrderManager(string guid)
        {
            OrderGuid = guid;
        }

        protected string OrderGuid { get; set; }

        /// <summary>The central server's address (setting CentralServiceUrl) without a trailing slash.</summary>
        protected string ServerUrl => (Cashier.GetSettingString("CentralServiceUrl") ?? "").TrimEnd('/');

        /// <summary>The customer of an order as the customer register knows it, or null.</summary>
        protected CustomerEntry GetCustomer(string customerNumber)
        {
            if (string.IsNullOrWhiteSpace(customerNumber))
                return null;
            var entry = CustomerConnectorFactory.GetConnector().GetCustomer(customerNumber);
            return string.IsNullOrWhiteSpace(entry?.CustomerNumber) ? null : entry;
        }

        protected CustomerEntry GetCustomer(Customer customer)
        {
            return GetCustomer(customer?.CustomerNumber);
        }

        /// <summary>Closes, in Apps, every order of every kind the receipt carries.</summary>
        public static async Task CloseAllOrdersInApps(ReceiptEntry receipt)
        {
            if (receipt?.V3Orders == null)
                return;
            await BookingOrderManager.CloseAllInApps(receipt);
            await ServiceOrderManager.CloseAllInApps(receipt);
            await AppsOrderManager.CloseAllInApps(receipt);
            await TicketOrderManager.CloseAllInApps(receipt);
        }

        private static string CacheFolder => Path.Combine(Cashier.CommonAppDataPath, CACHE_FOLDER);

        /// <summary>Keeps a close the server did not take, to be sent again by the resender.</summary>
        public static void SaveToCache(V3OrderOriginTypeEnum type, V3OrderCloseEntry data, string id)
        {
            try
            {
                Directory.CreateDirectory(CacheFolder);
                var file = new OrderCacheFile { FileType = type, Data = data, Id = id };
                File.WriteAllText(Path.Combine(CacheFolder, Guid.NewGuid().ToString("N") + ".json"), JsonConvert.SerializeObject(file));
            }
            catch (Exception ex)
            {
                log.Error("Unable to cache the order close.", ex);
            }
        }

        public static void StartResender()
        {
            if (resender == null)
                resender = new Timer(_ => ResendCache(), null, RESEND_INTERVAL_MS, RESEND_INTERVAL_MS);
        }

        public static void StopResender()
        {
            resender?.Dispose();
            resender = null;
        }

        /// <summary>Sends every cached close again; a file is removed once its close is taken.</summary>
        public static void ResendCache()
        {
            if (Interlocked.Exchange(ref resending, 1) == 1 || !Directory.Exists(CacheFolder))
            {
                Interlocked.CompareExchange(ref resending, 0, 1);
                return;
            }
            try
            {
                foreach (var path in Directory.GetFiles(CacheFolder, "*.json"))
                {
                    try
                    {
                        var file = JsonConvert.DeserializeObject<OrderCacheFile>(File.ReadAllText(path));
                        bool closed;
                        switch (file?.FileType)
                        {
                            case V3OrderOriginTypeEnum.BOOKING_ORDER: closed = BookingOrderManager.CloseCachedOrder(file).Result; break;
                            case V3OrderOriginTypeEnum.SERVICE_ORDER: closed = ServiceOrderManager.CloseCachedOrder(file).Result; break;
                            case V3OrderOriginTypeEnum.ORDER: closed = AppsOrderManager.CloseCachedOrder(file).Result; break;
                            default: closed = false; break;
                        }
                        if (closed)
                            File.Delete(path);
                    }
                    catch (Exception ex)
                    {
                        log.Error("Unable to resend cached order close " + path, ex);
                    }
                }
            }
            finally
            {
                Interlocked.Exchange(ref resending, 0);
            }
        }
    }

    /// <summary>One cached order close: which kind of order, its id, and the close to send.</summary>
    public class OrderCacheFile
    {
        public V3OrderOriginTypeEnum FileType { get; set; }
        public string Id { get; set; }
        public V3OrderCloseEntry Data { get; set; }
    }
}
