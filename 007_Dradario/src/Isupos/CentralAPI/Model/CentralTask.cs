using System;
using System.Collections.Generic;
using System.Net;

namespace Dradario.Isupos.CentralAPI.Model
{
    /// <summary>Callback of a queued central task; it gets the task itself (result, times, URI).</summary>
    public delegate void CentralTaskDelegate(CentralTask task);

    /// <summary>HTTP verb of a central task. The callers name the same verbs in several ways.</summary>
    public enum CentralTaskOperationType
    {
        TypeGet,
        TypePost,
        TypeUpdate,
        TypeDelete,
        GET = TypeGet,
        HttpGET = TypeGet,
        Query = TypeGet,
        POST = TypePost,
        Post = TypePost,
        Put = TypeUpdate,
        Delete = TypeDelete
    }

    /// <summary>Body of a central task; Data is sent as JSON.</summary>
    public class CentralTaskData
    {
        public object Data { get; set; }
    }

    /// <summary>What the central server answered to a task.</summary>
    public class CentralTaskResult
    {
        public object Result { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Content { get; set; }
        public List<KeyValuePair<string, string>> Headers { get; set; } = new List<KeyValuePair<string, string>>();
    }

    /// <summary>
    /// A request queued on <see cref="Central"/>: run once at ExecuteAfter, or every
    /// RecurringInterval seconds when IsRecurring. The callbacks run on the queue's worker thread.
    /// </summary>
    public abstract class CentralTask
    {
        public string RequestURI { get; set; }
        public DateTime ExecuteAfter { get; set; } = DateTime.Now;
        public bool IsRecurring { get; set; }
        /// <summary>Seconds between two runs of a recurring task.</summary>
        public int RecurringInterval { get; set; }
        public CentralTaskOperationType OperationType { get; set; } = CentralTaskOperationType.TypeGet;
        public CentralTaskData Data { get; set; }
        /// <summary>Base64 client information sent in the ClientInfo header.</summary>
        public string ClientInfoHeader { get; set; }
        public bool LogExceptions { get; set; } = true;
        /// <summary>Set to have the queue drop the task (without running it again).</summary>
        public bool DeleteFromQueue { get; set; }
        /// <summary>Start time of the last run the server answered with success.</summary>
        public DateTime LastSuccessfullRun { get; set; } = DateTime.MinValue;
        public CentralTaskResult TaskResult { get; set; }

        public CentralTaskDelegate OnExecution { get; set; }
        public CentralTaskDelegate OnOKAfterExecution { get; set; }
        public CentralTaskDelegate OnErrorAfterExecution { get; set; }
        public CentralTaskDelegate OnRecurringAfterExecution { get; set; }
        public CentralTaskDelegate OnRemove { get; set; }

        /// <summary>Type the answer's body is read into.</summary>
        public abstract Type ResultType { get; }
    }

    public class CentralTask<T> : CentralTask
    {
        public override Type ResultType => typeof(T);
    }
}
