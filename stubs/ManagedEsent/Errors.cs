// Stand-in for ESENT's managed API (Esent.Interop): the exceptions it raises.
using System;

namespace Microsoft.Isam.Esent
{
    /// <summary>Base of the errors raised by the database engine.</summary>
    [Serializable]
    public class EsentException : Exception
    {
        public EsentException(string message) : base(message)
        {
        }
    }
}

namespace Microsoft.Isam.Esent.Interop
{
    /// <summary>An engine call failed; <see cref="Error"/> tells why.</summary>
    [Serializable]
    public class EsentErrorException : Microsoft.Isam.Esent.EsentException
    {
        public EsentErrorException(JET_err error, string message = null)
            : base(message == null ? error.ToString() : error + ": " + message)
        {
            Error = error;
        }

        public JET_err Error { get; private set; }
    }

    /// <summary>The errors this engine raises.</summary>
    public enum JET_err
    {
        FileNotFound,
        DatabaseDuplicate,
        DatabaseNotFound,
        ObjectNotFound,
        TableDuplicate,
        ColumnNotFound,
        ColumnDuplicate,
        IndexNotFound,
        IndexDuplicate,
        KeyDuplicate,
        KeyNotMade,
        NoCurrentRecord,
        RecordNotFound,
        UpdateNotPrepared,
        AlreadyPrepared,
        NullInvalid,
        NullKeyDisallowed,
        NotInTransaction,
        InvalidBufferSize,
        InvalidParameter,
        InvalidDatabase,
        NotInitialized,
    }
}
