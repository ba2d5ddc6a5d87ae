/*
 * Debit or credit side of a verification record; Debit is zero.
 */
namespace Dradario.Isupos.Client.Base.Data.Reports
{
    public enum VerificationRecordType
    {
        Debit,
        Credit
    }
}
