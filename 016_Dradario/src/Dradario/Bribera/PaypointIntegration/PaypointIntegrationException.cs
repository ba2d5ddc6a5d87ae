/*
 * Public exception that carries an integer ErrorCode and an ErrorName, both set only by the
 * three-argument constructor; the other constructors leave them at 0 and null.
 * ControlPanelViewModel catches it and shows the message, name and code in its error dialog.
 */
using System;
using System.Runtime.Serialization;

namespace Dradario.Bribera.PaypointIntegration
{
    [Serializable]
    public class PaypointIntegrationException : Exception
    {
        public int ErrorCode { get; private set; }
        public string ErrorName { get; private set; }

        public PaypointIntegrationException() { }

        public PaypointIntegrationException(string message, int errorCode, string errorName) : base(message)
        {
            ErrorCode = errorCode;
            ErrorName = errorName;
        }

        public PaypointIntegrationException(string message) : base(message) { }

        public PaypointIntegrationException(string message, Exception inner) : base(message, inner) { }
        protected PaypointIntegrationException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }
}
