/*
 * A singleton polls the HUB order API with HTTP Basic credentials on a background thread and feeds
 * the returned orders into the local Database, reporting progress and failures on the MessageBus.
 * Callers only set a desired run state through Start, Stop or Restart. The Supervisor loop copies
 * that state into the current state under JailHouseLock and, while running, calls UpdateData and
 * then waits about PollingInterval seconds, checking each second for a change. Each poll asks for
 * orders after Database's LastModifiedDate. GetOrder fetches one order on demand through the same
 * client and credentials.
 */
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using Dradario.Isupos.OrderVoucher;
using FenviFen;
using LorbeDor.Apps;
using Dradario.Isupos.OrderVoucher.VoucherPrinting;

namespace LorbeDor.Apps.Vouhcer.Printing
{

    public class DataLoader
    {
        private Thread worker;
        public enum RunState { Stopped = 0, Running = 1 }

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static DataLoader Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// This is created during type initialization, so the constructor reads settings and starts
        /// the worker the first time Instance is touched. The credentials present at that moment
        /// are sent until ReloadAuth replaces them.
        /// </summary>
        private static DataLoader _instance = new DataLoader();

        private readonly Object JailHouseLock = new object();
        /// <summary>
        /// This is the state asked for by Start and Stop. It is written under JailHouseLock and
        /// only becomes the current state when Supervisor copies it.
        /// </summary>
        private RunState _desiredRunState { get; set; }

        /// <summary>
        /// One client is shared by the polling thread and by GetOrder callers, so replacing its
        /// default Authorization header affects both.
        /// </summary>
        private HttpClient client = new HttpClient();

        /// <summary>
        /// Apps.Url is the HUB's host name, reached over https; a setting that carries its own
        /// scheme, such as http://127.0.0.1:5000 for a HUB on this machine, is used as it is.
        /// </summary>
        private static string AppsUrl => ApplicationSettings.Instance.Apps.Url?.Contains("://") == true ? ApplicationSettings.Instance.Apps.Url : "https://" + ApplicationSettings.Instance.Apps.Url;


        /// <summary>
        /// Synchronized with JailHouseLock
        /// </summary>
        private RunState _currentRunState { get; set; }
        public RunState CurrentRunState { get { lock (JailHouseLock) { return _currentRunState; } } }

        private DataLoader()
        {
            // The trimmed username and password are joined with a colon, UTF-8 encoded and base64
            // encoded, as Basic auth expects. A null part becomes an empty string in the
            // concatenation.
            var up = Convert.ToBase64String(Encoding.UTF8.GetBytes(ApplicationSettings.Instance.Apps.Username?.Trim() + ":" + ApplicationSettings.Instance.Apps.Password?.Trim()));
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", up);
            _desiredRunState = RunState.Stopped;
            _currentRunState = RunState.Stopped;
            this.worker = new Thread(() => Supervisor());
            // As a background thread, the endless Supervisor loop does not keep the process alive
            // on exit.
            this.worker.IsBackground = true;
            this.worker.Start();
        }

        public void ReloadAuth()
        {
            // This repeats the constructor's encoding. Changed settings reach the header only
            // through this call, which Restart makes.
            var up = Convert.ToBase64String(Encoding.UTF8.GetBytes(ApplicationSettings.Instance.Apps.Username?.Trim() + ":" + ApplicationSettings.Instance.Apps.Password?.Trim()));
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", up);
        }

        public void Stop()
        {
            lock (JailHouseLock)
            {
                // This only records the request. The worker acts on it at its next one-second
                // check, or after an UpdateData call in progress returns.
                _desiredRunState = RunState.Stopped;
            }
            log.Debug("Desired runstate changed to: Stopped");
        }

        public void Start()
        {
            lock (JailHouseLock)
            {
                _desiredRunState = RunState.Running;
            }
            log.Debug("Desired runstate changed to: Running");
        }

        public void Restart()
        {
            // The wait runs on its own background thread so the caller of Restart is not blocked.
            var tmp = new Thread(() =>
            {
                this.Stop();
                bool stillActive = true;
                int cnt = 0;
                // This checks once a second for up to 30 tries. If the worker still reports
                // Running after about 30 seconds, auth is reloaded and Start is called anyway.
                while (stillActive && cnt++ < 30)
                {
                    Thread.Sleep(1000);

                    lock (JailHouseLock)
                    {
                        stillActive = (_currentRunState == RunState.Running);
                    }
                }
                this.ReloadAuth();
                this.Start();
            });
            tmp.IsBackground = true;
            tmp.Start();
        }

        /// <summary>
        /// This is the worker thread method. The big ball of worky work.
        /// </summary>
        private void Supervisor()
        {
            log.Debug("Worker is working. Ya tvoy slugá, Ya tvoy rabótnik!");

            bool currentStatusIsRunning = false;

            while (true)
            {
                lock (JailHouseLock)
                {
                    // CurrentRunState changes only here and in the wait loop below, so it reports
                    // what the worker actually acts on, which Restart relies on.
                    _currentRunState = _desiredRunState;
                    currentStatusIsRunning = (_currentRunState == RunState.Running);
                }
                if (currentStatusIsRunning)
                {
                    UpdateData();
                }
                Thread.Sleep(1000); // Give the service some room to breath
                // For example, PollingInterval 10 gives about 11 seconds between polls, counting
                // the sleep above. When not running, the loop is skipped, so a stopped worker
                // rechecks every second. A state change ends the wait early.
                for (int rnd = 0; rnd < ApplicationSettings.Instance.PollingInterval && currentStatusIsRunning; rnd++)
                {
                    lock (JailHouseLock)
                    {
                        if (_currentRunState != _desiredRunState)
                        {
                            _currentRunState = _desiredRunState;
                            break;
                        }
                    }

                    Thread.Sleep(1000);
                }
            }
        }

        private void UpdateData()
        {
            var lastTimestamp = Database.Instance.LastModifiedDate;
            log.DebugFormat($"Polling HUB for orders after timestamp: " + lastTimestamp);
            HttpResponseMessage response = null;
            try
            {
                // The timestamp is appended in its default string form. Blocking on Result wraps
                // failures in an AggregateException, which is why the catch reads inner
                // exceptions.
                response = client.GetAsync(AppsUrl + "/api/order/updated/" + lastTimestamp).Result; // Blocking call!
            }
            catch (Exception e)
            {
                // A wrapped failure, the usual network case, is reported without calling Stop, so
                // the next cycle retries. The deepest of two inner levels supplies the message.
                // Only an unwrapped exception stops polling.
                if (e.InnerException != null)
                {
                    if (e.InnerException.InnerException != null)
                    {
                        log.ErrorFormat($"Unable to get data from HUB: [{(e.InnerException.InnerException).GetType().Name}] " + e.InnerException.InnerException.Message);
                        MessageBus.Instance.Notify(new ErrorMessage() { Title = "Kommunikationsproblem med HUB", Text = "Det gick inte att hämta data ifrån HUB.\n\nFelorsak: " + e.InnerException.InnerException.Message });
                        MessageBus.Instance.Notify(new DataLoaderStoppedMessage());
                    }
                    else
                    {
                        log.ErrorFormat($"Unable to get data from HUB: [{e.InnerException.GetType().Name}] " + e.InnerException.Message);
                        MessageBus.Instance.Notify(new ErrorMessage() { Title = "Kommunikationsproblem med HUB", Text = "Det gick inte att hämta data ifrån HUB.\n\nFelorsak: " + e.InnerException.Message });
                        MessageBus.Instance.Notify(new DataLoaderStoppedMessage());
                    }                        
                    return;
                }
                else
                {
                    log.Fatal(e);
                    log.Error("Unable to load Apps order data.", e);
                    this.Stop();
                    MessageBus.Instance.Notify(new ErrorMessage() { Title = "Ett oväntat fel har uppstått", Text = "Det gick inte att hämta data ifrån HUB och den automatiska uppdateringen har stängts av.\n\nMer information finns i loggfilen." });
                    MessageBus.Instance.Notify(new DataLoaderStoppedMessage());
                    return;
                }
            }

            if (response.IsSuccessStatusCode)
            {
                // This is sent on every successful response, so listeners can show the loader as
                // active again after a reported failure.
                MessageBus.Instance.Notify(new DataLoaderStartedMessage());
                try
                {
                    // A body of null or an empty body deserializes to null, and the foreach then
                    // throws. The catch below handles that by stopping polling.
                    var orders = JsonConvert.DeserializeObject<IEnumerable<OrderInfoDto>>(response.Content.ReadAsStringAsync().Result);
                    foreach (var order in orders)
                    {
                        Database.Instance.AddOrder(order);
                    }
                    // This is sent once after all orders are added, even when the list was empty.
                    MessageBus.Instance.Notify(new OrderInfoUpdated());
                }
                catch (Exception e)
                {
                    MessageBus.Instance.Notify(new DataLoaderStoppedMessage());
                    log.Error("Unable to load HUB order data.", e);
                    this.Stop();
                    MessageBus.Instance.Notify(new ErrorMessage() { Title = "Ett oväntat fel har uppstått", Text = "Det gick inte att hämta data ifrån HUB och den automatiska uppdateringen har stängts av.\n\nMer information finns i loggfilen." });
                }
            }
            else
            {
                MessageBus.Instance.Notify(new DataLoaderStoppedMessage());

                // A failed status with missing account settings is treated as a configuration
                // problem and stops polling. With settings present, the status is reported and the
                // next cycle retries.
                if (string.IsNullOrWhiteSpace(ApplicationSettings.Instance.Apps.Url) || string.IsNullOrWhiteSpace(ApplicationSettings.Instance.Apps.Username) || string.IsNullOrWhiteSpace(ApplicationSettings.Instance.Apps.Password))
                {
                    MessageBus.Instance.Notify(new ErrorMessage() { Title = "Felaktig konfigurering", Text = "Du måste konfigurera ett konto för att kunna hämta orderinformation från HUB." });
                    this.Stop();
                    return;
                }
                log.WarnFormat($"Unable to load data from Apps. Status code: {response.StatusCode}, Reason: {response.ReasonPhrase}");
                MessageBus.Instance.Notify(new ErrorMessage() { Title = "Kommunikationsproblem med HUB", Text = "Det gick inte att hämta data ifrån HUB.\n\nFelorsak: " + response.ReasonPhrase });
            }
        }

        /// <summary>
        /// This blocks the calling thread. It returns null for a non-success status or a body that
        /// cannot be parsed. Exceptions from the request itself are not caught and reach the
        /// caller.
        /// </summary>
        public OrderDto GetOrder(int orderNumber)
        {
            OrderDto order = null;
            // The order number goes straight into the path, reusing the shared client's
            // credentials.
            HttpResponseMessage response = client.GetAsync($"{AppsUrl}/api/order/{orderNumber}").Result;

            if (response.IsSuccessStatusCode)
            {
                string orderResult = null;
                try
                {
                    orderResult = response.Content.ReadAsStringAsync().Result;
                    order = JsonConvert.DeserializeObject<OrderDto>(orderResult);
                }
                catch (Exception e)
                {
                    // The raw body is logged, when it was read, to show what failed to parse.
                    log.Error($"Unable to load HUB order {orderNumber}. Order result :{orderResult}", e);
                }
            }
            else
            {
                log.WarnFormat($"Unable to load order {orderNumber} from HUB. Status code: {response.StatusCode}, Reason: {response.ReasonPhrase}");
            }
            return order;
        }
    }
}
