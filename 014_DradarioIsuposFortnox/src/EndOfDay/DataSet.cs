using System;

namespace Dradario.Isupos.Fortnox.EndOfDay
{
    /// <summary>
    /// Serialized to XML for the file cache, so it needs a public parameterless constructor and
    /// public read-write properties.
    /// </summary>
    public class Report
    {
        public Report()
        {
            Accounts = new System.Collections.Generic.List<Account>();
            Note = "";
            // Defaults guarantee a non-null Accounts list and Note even for a report created but
            // never filled.
            IsCachedToFile = false;
        }

        /// <summary>
        /// General ledger entries for all accounts.
        /// </summary>
        /// <remarks>
        /// Default value is empty list, never NULL.
        /// </remarks>
        public System.Collections.Generic.List<Account> Accounts { get; set; }
        /// <summary>
        /// Date of the transactions
        /// </summary>
        public DateTime TransactionDate { get; set; }
        /// <summary>
        /// A description of the whole transaction.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// The voucher series to use.
        /// </summary>
        public string VoucherSeries { get; set; }
        /// <summary>
        /// Extra note that can be added to each row.
        /// </summary>
        /// <remarks>
        /// Default value is empty string "", never NULL.
        /// </remarks>
        public string Note { get; set; }

        /// <summary>
        /// The cost center to use within Fortnox, if any.
        /// </summary>
        public string CostCenter { get; set; }

        /// <summary>
        /// The project to use within Fortnox, if any.
        /// </summary>
        public string Project { get; set; }

        /// <summary>
        /// Internal use only.
        /// Shows wether or not this file has been cached to file.
        /// Default value is false.
        /// </summary>
        public bool IsCachedToFile { get; set; }

        /// <summary>
        /// Id of cash register
        /// </summary>
        public string CashRegisterId { get; set; }
        /// <summary>
        /// EODID in Axapta
        /// </summary>
        public int ReportId { get; set; }

    }

    /// <summary>
    /// One voucher row: a positive amount with a side telling whether it is debit or credit.
    /// </summary>
    public class Account
    {
        /// <summary>
        /// Debit or Credit.
        /// </summary>
        public AccountType AccountType { get; set; }
        /// <summary>
        /// The name/description of the account.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Account number.
        /// </summary>
        public string Number { get; set; }
        /// <summary>
        /// The amount to be debited or credited.
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// Cost center
        /// </summary>
        public string CostCenter { get; set; }

        /// <summary>
        /// Project.
        /// </summary>
        public string Project { get; set; }

        public void SetAmount(decimal amount)
        {
            // Stores the magnitude and lets the sign pick the side, e.g. -200 gives Credit 200 and
            // 350 gives Debit 350. Zero counts as Debit.
            Amount = Math.Abs(amount);

            if (amount < 0)
            {
                this.AccountType = AccountType.Credit;
            }
            else
            {
                this.AccountType = AccountType.Debit;
            }
        }

        public override string ToString()
        {
            return "";
        }
    }
}
