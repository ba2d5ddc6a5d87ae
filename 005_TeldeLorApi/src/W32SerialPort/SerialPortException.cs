/*
 * Serial-port I/O failure that can carry a numeric error code and turn it into a name from
 * Kernel32.SerialErrors, or into a generic label when the code has no matching member.
 */
namespace TeldeLor.Api.W32SerialPort {
    using System;
    using System.Globalization;
    using System.IO;
    using System.Runtime.Serialization;

    [Serializable]
    internal class SerialPortException : IOException
    {
        /// <summary>
        /// Stays zero unless the (message, errorCode) constructor is used.
        /// </summary>
        public int Error { get; protected set; }

        public string ErrorAsString
        {
            get
            {
                if (Enum.IsDefined(typeof(Kernel32.SerialErrors), this.Error))
                {
                    return ((Kernel32.SerialErrors)this.Error).ToString();
                }
                else
                {
                    // A code with no enum member, such as 77, gives "Error_77"; the invariant
                    // culture keeps the digits free of locale formatting.
                    return "Error_" + this.Error.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        public SerialPortException() : base()
        {
        }

        public SerialPortException(string message)
            : base(message)
        {
        }

        public SerialPortException(string message, int errorCode)
            : base(message)
        {
            this.Error = errorCode;
        }

        public SerialPortException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Deserialization constructor for [Serializable]; it restores only the base exception
        /// state, since Error is not read from info.
        /// </summary>
        protected SerialPortException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
