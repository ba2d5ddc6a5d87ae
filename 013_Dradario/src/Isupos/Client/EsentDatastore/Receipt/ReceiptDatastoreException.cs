/*
 * Exception type for receipt datastore errors, with an optional message.
 */
using System;

namespace Dradario.Isupos.Client.EsentDatastore.Receipt
{
  public class ReceiptDatastoreException : Exception
  {
    public ReceiptDatastoreException() : base()
    { }

    public ReceiptDatastoreException(string message) : base(message)
    { }
  }
}
