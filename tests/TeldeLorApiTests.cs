/*
 * Tests the control-unit client against a ControlUnitStandIn started in-process with a user name
 * and password. The high-level TelleNia API takes ReceiptData objects and returns status and
 * receipt results. The lower Communication class takes string fields and answers with
 * CommunicationResult codes, with details in LastExtendedError and LastControlCode. Refusals by
 * the unit, such as too many registers or a wrong password, come back as result codes, not
 * exceptions. ReceiptData itself throws on a null organisation number before anything is sent.
 */
using System;
using TeldeLor.Api;
using TeldeLorControlUnit;
using Xunit;

namespace Tests
{
    public class TeldeLorApiTests
    {
        /// <summary>
        /// The organisation number sent with every status check and receipt; the unit sees it
        /// together with each register id.
        /// </summary>
        private const string OrgNo = "5560001234";

        [Fact]
        public void ReceiptsAreRegisteredWithTheControlUnit()
        {
            using (var unit = new ControlUnitStandIn("pos", "secret"))
            using (var api = new TelleNia())
            {
                unit.Start();
                // The connection info is built from the unit's own connection string, so the API
                // reaches the port and credentials the unit actually started with.
                api.Open(new ConnectionInfoFactory().Create(unit.ConnectionString));

                var status = api.GetUnitStatusInformation(OrgNo, "POS1");
                Assert.Equal(unit.UnitId, status.Id);
                Assert.Equal(UnitStatus.Ok, status.UnitStatus);
                Assert.Equal(StorageStatus.Ok, status.StorageStatus);

                // These are two receipts with sequence numbers 1 and 2; the second has a negative
                // total and negative VAT and must still be registered.
                var first = api.SendReceipt(new ReceiptData(ReceiptData.NormalReceiptType, DateTime.Now, 1, "POS1", OrgNo,
                    125.50m, 0m, new ReceiptVatEntry(25m, 25.10m), null, null, null));
                var second = api.SendReceipt(new ReceiptData(ReceiptData.NormalReceiptType, DateTime.Now, 2, "POS1", OrgNo,
                    -10m, 10m, new ReceiptVatEntry(12m, -1.07m), null, null, null));

                // Each code is 40 upper-case hexadecimal characters, and two different receipts
                // must not share one.
                Assert.Matches("^[0-9A-F]{40}$", first.Code);
                Assert.Matches("^[0-9A-F]{40}$", second.Code);
                Assert.NotEqual(first.Code, second.Code);
                Assert.Equal(unit.UnitId, second.UnitId);
                Assert.Equal(UnitStatus.Ok, second.UnitMainStatus);
            }
        }

        [Fact]
        public void ReceiptWithoutOrganisationNumberIsRejectedByTheApi()
        {
            Assert.Equal("OrganisationNumber", Assert.Throws<ArgumentNullException>(() =>
                new ReceiptData(ReceiptData.NormalReceiptType, DateTime.Now, 3, "POS1", null, 10m, 0m, null, null, null, null)).ParamName);

            var com = new Communication();
            using (var unit = new ControlUnitStandIn("pos", "secret"))
            {
                unit.Start();
                // Open succeeds, so the later rejection comes from the receipt's fields, not from
                // the connection.
                Assert.Equal(CommunicationResult.RC_SUCCESS, com.Open(unit.ConnectionString));
                // This is the same kind of receipt at string level: organisation number null,
                // amounts as comma-decimal strings, and VAT as rate;amount.
                var rc = com.SendReceiptEx(null, "POS1", ReceiptData.DateTimeToString(DateTime.Now), "3",
                    CommunicationReceipt.RECEIPT_NORMAL, "10,00", "0,00", "25,00;2,00", null, null, null);
                Assert.Equal(CommunicationResult.RC_E_INVALID_PARAMETER, rc);
                Assert.Equal(1, com.LastExtendedError);
                Assert.Equal(string.Empty, com.LastControlCode);
                com.Dispose();
            }
        }

        [Fact]
        public void UnitRefusalsBecomeCommunicationResults()
        {
            var com = new Communication();
            var wrongPassword = new Communication();
            // With one installed license, the first register id is accepted and a second,
            // different one is refused.
            using (var unit = new ControlUnitStandIn("pos", "secret") { InstalledLicenses = 1 })
            {
                unit.Start();
                Assert.Equal(CommunicationResult.RC_SUCCESS, com.Open(unit.ConnectionString));
                Assert.Equal(CommunicationResult.RC_SUCCESS, com.CheckStatusEx(OrgNo, "POS1"));
                Assert.Equal(CommunicationResult.RC_E_LICENSE_EXCEEDED, com.CheckStatusEx(OrgNo, "POS2"));

                // Open succeeds even with the wrong password, because authentication happens at
                // the first status check, which reports a connection error with
                // EAuthenticationError as the extended code.
                Assert.Equal(CommunicationResult.RC_SUCCESS, wrongPassword.Open(unit.ConnectionString.Replace("secret", "wrong")));
                Assert.Equal(CommunicationResult.RC_E_CONNECTION_ERROR, wrongPassword.CheckStatusEx(OrgNo, "POS1"));
                Assert.Equal((int)CommunicationExtendedError.EAuthenticationError, wrongPassword.LastExtendedError);
                com.Dispose();
                wrongPassword.Dispose();
            }
        }

        [Fact]
        public void AConnectionStringWithTheValidateCertOptionReachesTheUnit()
        {
            var com = new Communication();
            using (var unit = new ControlUnitStandIn("pos", "secret"))
            {
                unit.Start();
                // The validate_cert option, appended as one more semicolon-separated part, must
                // not stop the rest of the string from being used.
                Assert.Equal(CommunicationResult.RC_SUCCESS, com.Open(unit.ConnectionString + ";validate_cert"));
                Assert.Equal(CommunicationResult.RC_SUCCESS, com.CheckStatusEx(OrgNo, "POS1"));
                com.Dispose();
            }
        }
    }
}
