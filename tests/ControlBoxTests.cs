/*
 * Connects each control-box class to a unit, reached through a connection string or a serial line.
 * It checks that the receipt data sent comes back signed with a 40-character uppercase hex control
 * code. Connect must come before NewReceipt, ReceiptCopy or GetControlBoxId, and Disconnect ends
 * the session. Amounts go in as a sorted map from VAT rate to VAT amount, plus the receipt total.
 * Each call runs under sv-SE, so the text the unit receives uses decimal commas. The hub class
 * sends each receipt, by organisation number, to one of several connected units.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.ControlBox;
using PosPlusControlUnit;
using TeldeLorControlUnit;
using Xunit;

namespace Tests
{
    public class ControlBoxTests
    {
        private const string OrgNo = "556000-1234";

        // Main runs the cashier under sv-SE number formats, so amounts go out with a decimal comma.
        private static T UnderProgramCulture<T>(Func<T> action)
        {
            // The old culture is restored in finally, so a failing call cannot leave later checks
            // running under sv-SE on this thread.
            var old = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("sv-SE");
            try { return action(); }
            finally { Thread.CurrentThread.CurrentCulture = old; }
        }

        private static SortedDictionary<decimal, decimal> Vat(decimal rate, decimal amount)
        {
            // Builds a map with one VAT rate and its VAT amount. For example, Vat(25m, 25.10m)
            // stands for 25 % VAT of 25.10 within a total of 125.50.
            return new SortedDictionary<decimal, decimal> { { rate, amount } };
        }

        [Fact]
        public void CleanCashBoxGetsTheReceiptsControlCodeFromTheUnit()
        {
            using (var unit = new ControlUnitStandIn("pos", "secret"))
            {
                // The unit is started before the box connects to its ConnectionString.
                unit.Start();
                var box = new CleanCashControlBox();
                Assert.True(box.Connect("12345", OrgNo, "1", unit.ConnectionString, null, true));

                var code = UnderProgramCulture(() => box.NewReceipt(null, 1, Vat(25m, 25.10m), 125.50m));
                var copy = UnderProgramCulture(() => box.ReceiptCopy(null, 1, Vat(25m, 25.10m), 125.50m));

                Assert.Matches("^[0-9A-F]{40}$", code);
                Assert.Matches("^[0-9A-F]{40}$", copy);
                // A copy of the same receipt data gets a code of its own, not the code of the
                // sale.
                Assert.NotEqual(code, copy);
                Assert.Equal(unit.UnitId, box.GetControlBoxId(null));
                Assert.False(box.IsPhysicalUnit);
            }
        }

        [Fact]
        public void CleanCashBoxReturnsNoControlCodeWhileTheUnitIsOutOfOrder()
        {
            // With MainStatus 4 on the unit, NewReceipt returns null instead of a code and does
            // not throw.
            using (var unit = new ControlUnitStandIn("pos", "secret") { MainStatus = 4 })
            {
                unit.Start();
                var box = new CleanCashControlBox();
                box.Connect("12345", OrgNo, "1", unit.ConnectionString, null);
                Assert.Null(UnderProgramCulture(() => box.NewReceipt(null, 2, Vat(25m, 2m), 10m)));
                box.Disconnect();
            }
        }

        [Fact]
        public void HubSignsEachReceiptOnTheUnitOfItsLegalEntity()
        {
            using (var mainUnit = new ControlUnitStandIn("pos", "secret"))
            using (var subUnit = new ControlUnitStandIn("pos", "secret") { UnitId = "RIHTT00002000002" })
            {
                mainUnit.Start();
                subUnit.Start();
                // SetupHub comes before Connect. The main organisation's unit is reached through
                // the connection string given to Connect, and each listed organisation's unit
                // through its own entry.
                IControlBox hub = new CleanCashControlBoxHub();
                ((CleanCashControlBoxHub)hub).SetupHub(OrgNo, new List<HubConnectionInformation>
                {
                    new HubConnectionInformation { OrgNumber = "559000-0001", ConnectionString = subUnit.ConnectionString }
                });
                Assert.True(hub.Connect("12345", OrgNo, "1", mainUnit.ConnectionString, null));

                // Both receipts carry the same number and sums, so codes that differ show they
                // were signed on different units.
                var mainCode = UnderProgramCulture(() => hub.NewReceipt(OrgNo, 7, Vat(12m, 1.07m), 10m));
                var subCode = UnderProgramCulture(() => hub.NewReceipt("559000-0001", 7, Vat(12m, 1.07m), 10m));

                Assert.Matches("^[0-9A-F]{40}$", mainCode);
                Assert.Matches("^[0-9A-F]{40}$", subCode);
                Assert.NotEqual(mainCode, subCode);
                Assert.Equal(mainUnit.UnitId, hub.GetControlBoxId(OrgNo));
                Assert.Equal(subUnit.UnitId, hub.GetControlBoxId("559000-0001"));
                // An organisation number with no entry of its own falls back to the main unit.
                Assert.Equal(mainUnit.UnitId, hub.GetControlBoxId("111111-1111"));
                Assert.True(hub.IsAlive("559000-0001"));
                hub.Disconnect();
            }
        }

        [Fact]
        public void PosPlusBoxGetsTheReceiptsControlCodeOverTheSerialLine()
        {
            var dir = Path.Combine(Path.GetTempPath(), "posplus" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string a = Path.Combine(dir, "a"), b = Path.Combine(dir, "b");
            // socat joins two pseudo-terminals, linked at a and b, so the peer on one end and the
            // box on the other talk as if over a serial cable.
            using (var socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={a} pty,raw,echo=0,link={b}") { UseShellExecute = false }))
            using (var unit = new PosPlusPeer())
            {
                // Waits up to 50 × 100 ms = 5 s for socat to create both links before either end
                // is opened.
                for (int i = 0; i < 50 && !(File.Exists(a) && File.Exists(b)); i++) Thread.Sleep(100);
                unit.Start(a);
                var box = new PosPlusControlBox();
                try
                {
                    Assert.True(box.Connect("12345", OrgNo, "1", b, null));

                    var code = UnderProgramCulture(() => box.NewReceipt(null, 3, Vat(25m, 25.10m), 125.50m));
                    var refund = UnderProgramCulture(() => box.NewReceipt(null, 4, Vat(25m, -2m), -10m));

                    Assert.Matches("^[0-9A-F]{40}$", code);
                    Assert.Matches("^[0-9A-F]{40}$", refund);
                    // This is the record as the peer received it: the organisation number without
                    // its hyphen, register 1 and receipt 3, with amounts in decimal commas. The
                    // total 125,50 sits in the second amount field and the first rate pair is
                    // 25,00 with 25,10, while the other three pairs are zero.
                    Assert.EndsWith(" 5560001234 1 3 normal 0,00 125,50 25,00;25,10 0,00;0,00 0,00;0,00 0,00;0,00", unit.Receipts[0]);
                    // For the refund, the total of −10 appears as 10,00 in the first amount field
                    // and the second field holds 0,00, while the VAT amount keeps its sign as
                    // −2,00.
                    Assert.EndsWith(" 4 normal 10,00 0,00 25,00;-2,00 0,00;0,00 0,00;0,00 0,00;0,00", unit.Receipts[1]);
                    Assert.Equal(unit.UnitId, box.GetControlBoxId(null));

                    // With MaxCashiers lowered to 1, the peer refuses the next receipt, and
                    // NewReceipt throws InvalidControlCodeException carrying the peer's text
                    // instead of returning a code.
                    unit.MaxCashiers = 1;
                    var refused = Assert.Throws<InvalidControlCodeException>(() =>
                        UnderProgramCulture(() => box.NewReceipt("559000-0001", 5, Vat(25m, 2m), 10m)));
                    Assert.Contains("Antal användare", refused.Message);
                }
                finally
                {
                    // This runs even when an assertion fails, so the serial session is closed and
                    // socat does not outlive the check.
                    box.Disconnect();
                    socat.Kill();
                }
            }
        }
    }
}
