/*
 * Runs HTTP requests against the central server from a queue that one background thread works off.
 * Callers add CentralTask objects with AddTask from any thread. Work takes the earliest task whose
 * ExecuteAfter has passed, Execute sends it and stores the answer in TaskResult, and the task's
 * callbacks report the outcome. The queue list is shared and guarded by queueLock; HTTP calls and
 * callbacks run outside that lock. Nothing runs until Start is called, and Stop ends the loop and
 * waits for the thread.
 */
using Dradario.Isupos.CentralAPI.Model;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace Dradario.Isupos.CentralAPI
{
    /// <summary>
    /// Client of the central server: a queue of <see cref="CentralTask"/> worked off one at a time
    /// by a background thread. A task runs when its ExecuteAfter has passed; its answer is read
    /// into the task's result type and its OK or error callback is called. Recurring tasks go back
    /// into the queue RecurringInterval seconds later; the others leave it (OnRemove).
    /// </summary>
    public class Central
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Central));

        private readonly string baseUrl;
        private readonly string username;
        private readonly string password;
        private readonly List<CentralTask> queue = new List<CentralTask>();
        private readonly object queueLock = new object();
        private Thread worker;
        /// <summary>
        /// Volatile, so the worker sees the false written by Stop without a lock; the loop checks
        /// it once per round.
        /// </summary>
        private volatile bool running;

        public Central(string url, string username, string password)
        {
            // A trailing slash is forced so the join with the task URI has one slash: bases x/api
            // and x/api// both become x/api/, and Execute trims the URI's leading slashes.
            baseUrl = (url ?? "").TrimEnd('/') + "/";
            // Null credentials become empty strings; Execute sends Basic authorization only when
            // either one is non-empty.
            this.username = username ?? "";
            this.password = password ?? "";
        }

        public void Start()
        {
            // A second Start while running returns without making another thread.
            if (running)
                return;
            running = true;
            worker = new Thread(Work) { IsBackground = true, Name = "Central" };
            worker.Start();
        }

        public void Stop()
        {
            running = false;
            // Waits up to five seconds for the current round to end; the CurrentThread check keeps
            // a callback on the worker that calls Stop from joining its own thread.
            if (worker != null && worker != Thread.CurrentThread)
                worker.Join(5000);
            worker = null;
        }

        public void AddTask(CentralTask task)
        {
            lock (queueLock)
                queue.Add(task);
        }

        /// <summary>Takes every waiting task out of the queue.</summary>
        public void ClearQueue()
        {
            List<CentralTask> removed;
            lock (queueLock)
            {
                removed = queue.ToList();
                queue.Clear();
            }
            // OnRemove callbacks run after the lock is released, so a slow callback does not hold
            // up AddTask or the worker.
            removed.ForEach(Remove);
        }

        private void Work()
        {
            while (running)
            {
                CentralTask task;
                List<CentralTask> deleted;
                lock (queueLock)
                {
                    // Flagged tasks are collected before removal so their OnRemove can be called
                    // outside the lock.
                    deleted = queue.Where(t => t.DeleteFromQueue).ToList();
                    queue.RemoveAll(t => t.DeleteFromQueue);
                    // Of the due tasks, the one with the earliest ExecuteAfter runs first and
                    // leaves the queue while it runs: tasks due at 10:00:05 and 10:00:02, checked
                    // at 10:00:06, run 02 then 05, one per round.
                    task = queue.Where(t => t.ExecuteAfter <= DateTime.Now).OrderBy(t => t.ExecuteAfter).FirstOrDefault();
                    if (task != null)
                        queue.Remove(task);
                }
                deleted.ForEach(Remove);
                if (task == null)
                {
                    // Nothing is due, so it polls again after 100 ms.
                    Thread.Sleep(100);
                    continue;
                }
                Execute(task);
                // A recurring task is rescheduled from the end of its run: with RecurringInterval
                // 30, a run ending at 10:00:12 is next due at 10:00:42. A DeleteFromQueue set
                // during the run, or Stop, sends it to OnRemove instead.
                if (task.IsRecurring && !task.DeleteFromQueue && running)
                {
                    task.ExecuteAfter = DateTime.Now.AddSeconds(task.RecurringInterval);
                    AddTask(task);
                }
                else
                    Remove(task);
            }
        }

        private static void Remove(CentralTask task)
        {
            Call(task.OnRemove, task);
        }

        private void Execute(CentralTask task)
        {
            // Taken before OnExecution and the request; it becomes LastSuccessfullRun only on
            // success.
            DateTime started = DateTime.Now;
            Call(task.OnExecution, task);
            bool ok = false;
            // A fresh result on each run, so a failed run does not keep the previous answer.
            task.TaskResult = new CentralTaskResult();
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(baseUrl + (task.RequestURI ?? "").TrimStart('/'));
                request.Method = Verb(task.OperationType);
                request.Accept = "application/json";
                request.Timeout = 60000;
                if (username.Length > 0 || password.Length > 0)
                    request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(username + ":" + password));
                if (!string.IsNullOrEmpty(task.ClientInfoHeader))
                    request.Headers["ClientInfo"] = task.ClientInfoHeader;
                // POST and PUT always send a body, which is empty when Data is null; GET and
                // DELETE send one only when Data.Data is set.
                if (request.Method != "GET" && request.Method != "DELETE" || task.Data?.Data != null)
                {
                    byte[] body = Encoding.UTF8.GetBytes(task.Data?.Data == null ? "" : Util.ToJson(task.Data.Data));
                    request.ContentType = "application/json; charset=utf-8";
                    request.ContentLength = body.Length;
                    using (var stream = request.GetRequestStream())
                        stream.Write(body, 0, body.Length);
                }
                HttpWebResponse response;
                try
                {
                    response = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException ex) when (ex.Response is HttpWebResponse)
                {
                    // HTTP error statuses throw WebException. Taking its response lets 4xx and 5xx
                    // answers be read like any other, while failures with no response go to the
                    // outer catch.
                    response = (HttpWebResponse)ex.Response;
                }
                using (response)
                {
                    task.TaskResult.StatusCode = response.StatusCode;
                    foreach (string key in response.Headers.AllKeys)
                        task.TaskResult.Headers.Add(new KeyValuePair<string, string>(key, response.Headers[key]));
                    using (var reader = new System.IO.StreamReader(response.GetResponseStream(), Encoding.UTF8))
                        task.TaskResult.Content = reader.ReadToEnd();
                }
                // Only 2xx counts as success: 204 is OK, while 304 or 404 lead to
                // OnErrorAfterExecution.
                ok = (int)task.TaskResult.StatusCode >= 200 && (int)task.TaskResult.StatusCode < 300;
                // A 2xx body that does not parse throws from Read, which the outer catch turns
                // into an error run.
                task.TaskResult.Result = Read(task.TaskResult.Content, task.ResultType, ok);
            }
            catch (Exception ex)
            {
                // Any exception, a timeout after 60 seconds included, makes the run a failure;
                // logging of it can be turned off per task.
                ok = false;
                if (task.LogExceptions)
                    log.Error(string.Format("Central task {0} failed.", task.RequestURI), ex);
            }

            if (ok)
            {
                task.LastSuccessfullRun = started;
                Call(task.OnOKAfterExecution, task);
            }
            else
                Call(task.OnErrorAfterExecution, task);
            // Runs after whichever outcome callback was called.
            if (task.IsRecurring)
                Call(task.OnRecurringAfterExecution, task);
        }

        /// <summary>The body as the task's type; an error body that does not fit gives null.</summary>
        private static object Read(string content, Type type, bool ok)
        {
            // A string result type gets the raw body, even when it is empty.
            if (type == typeof(string))
                return content;
            if (string.IsNullOrWhiteSpace(content))
                return null;
            try
            {
                return JsonConvert.DeserializeObject(content, type);
            }
            catch (JsonException)
            {
                // On success the parse error propagates; an error body of another shape yields
                // null instead.
                if (ok)
                    throw;
                return null;
            }
        }

        /// <summary>
        /// Enum aliases share values, so Put and TypeUpdate both give PUT; any other value gives
        /// GET.
        /// </summary>
        private static string Verb(CentralTaskOperationType type)
        {
            switch (type)
            {
                case CentralTaskOperationType.TypePost: return "POST";
                case CentralTaskOperationType.TypeUpdate: return "PUT";
                case CentralTaskOperationType.TypeDelete: return "DELETE";
                default: return "GET";
            }
        }

        private static void Call(CentralTaskDelegate callback, CentralTask task)
        {
            // A throwing callback is logged and swallowed, so it does not end the worker thread.
            if (callback == null)
                return;
            try
            {
                callback(task);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Callback of central task {0} failed.", task.RequestURI), ex);
            }
        }
    }

    /// <summary>JSON as the central server reads and writes it.</summary>
    public static class Util
    {
        /// <summary>Culture name of the language the till runs in, set at start (Main).</summary>
        public static string Language { get; set; }

        public static string ToJson(object data)
        {
            return JsonConvert.SerializeObject(data);
        }

        public static T ToObjet<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
