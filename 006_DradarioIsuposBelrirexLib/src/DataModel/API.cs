/*
 * Enumerations for connection kinds, transaction kinds, outcomes and dialog kinds. `Mapper` casts
 * a response's numeric dialog type to `DialogTypeEnum`.
 */
using Belrirex.Connect2T;

namespace Dradario.Isupos.Belrirex.Lib.DataModel {
	public enum TerminalConnectionType {
		Ethernet,
		Serial
	}

	public enum TransactionTypeEnum {
		Logon,
		Sale,
		Refund,
		Reversal,
		Settle,
		Authorize,
		Increment,
		Finalize,
		Release
	}

	public enum TransactionStatusEnum {
		Approved,
		Declined,
		Cancelled
	}

	public enum DialogTypeEnum {
		/// <summary>
		/// `Mapper` uses this first value, 0, when the dialog type is null.
		/// </summary>
		Undefined,
		Information,
		Confirmation,
		Selection,
		AmountEntry,
		NumericEntry,
		TextEntry,
		PasswordEntry
	}
}
