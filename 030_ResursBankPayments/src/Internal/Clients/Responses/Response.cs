/*
 * Base for hub responses; concrete subclasses must define IsSuccess.
 */
namespace ResursBankPayments.Internal.Clients.Responses
{
    internal abstract class Response
    {
        protected Response() { }
        internal abstract bool IsSuccess { get; }
    }
}
