using System;
using System.Runtime.Serialization;

namespace Dradario.Isupos.Client.Base.Modules.CustomerConnector
{
 #pragma warning disable
	/// <summary>
	/// Serializable pairs with the (info, context) constructor below so the exception can be
	/// deserialized.
	/// </summary>
	[Serializable]
	public class OnlineCustomerException : Exception
	{
		public OnlineCustomerException()
		{
		}

		public OnlineCustomerException(string message) : base(message)
		{
		}

		public OnlineCustomerException(string message, Exception inner) : base(message, inner)
		{
		}
		/// <inheritdoc />
		/// Constructor added for the sake of completeness
		/// Not really used for as this is a Client Exception
		public OnlineCustomerException(SerializationInfo info, StreamingContext context) : base(info, context)
		{

		}
	}
}
