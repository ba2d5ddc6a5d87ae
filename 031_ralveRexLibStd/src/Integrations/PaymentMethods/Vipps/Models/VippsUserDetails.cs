/*
 * Immutable personal data of the paying user, attached to payment details: the BankIdVerified
 * flag, an optional date of birth that is null when absent, email, names, mobile number, Ssn and
 * user id. Strings are stored unchecked, and the whole object is null in failed detail lookups.
 */
using System;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models
{
    public class VippsUserDetails
    {
        public VippsUserDetails(bool bankIdVerified, DateTime? dateOfBirth, string email, string firstName, string lastName, string mobileNumber, string ssn, string userId)
        {
            BankIdVerified = bankIdVerified;
            DateOfBirth = dateOfBirth;
            Email = email;
            FirstName = firstName;
            LastName = lastName;
            MobileNumber = mobileNumber;
            Ssn = ssn;
            UserId = userId;
        }

        public bool BankIdVerified { get; }
        public DateTime? DateOfBirth { get; }
        public string Email { get; }
        public string FirstName { get; }
        public string LastName { get; }
        public string MobileNumber { get; }
        public string Ssn { get; }
        public string UserId { get; }
    }
}
