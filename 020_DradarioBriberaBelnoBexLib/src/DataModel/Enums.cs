/*
 * Result and type values the mappers pick from attribute text, each mapper falling back to its own
 * default when the text does not match.
 */
namespace Dradario.Bribera.BelnoBexLib.DataModel
{
	public enum CreditDebitEnum
	{
		Credit,
		Debit,
		Other
	}

	public enum PaymentResultEnum
	{
		Success,
		Failure
	}

	public enum ReversalResultEnum
	{
		Success,
		Failure
	}

	public enum TransactionStatusEnum
	{
		Authorized,
		Declined,
		Cancelled
	}
}
