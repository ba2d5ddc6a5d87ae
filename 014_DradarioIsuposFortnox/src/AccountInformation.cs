/*
 * Holds an account's number and description, as ValidateAccount fills them from Fortnox.
 */
namespace Dradario.Isupos.Fortnox
{
    public class AccountInformation
    {
        public string Number { get; set; }
        public string Description { get; set; }
    }
}
