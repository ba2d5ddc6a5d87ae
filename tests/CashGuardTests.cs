/*
 * Tests drive an Integration object against the simulated machine that the StandIn class controls.
 * Each test sets the change cash with StandIn.Setup and logs on. It then inserts amounts through
 * StandIn and checks what Pay, AskPayout and Regret return, along with the InsertedAmount the
 * Integration reports. The constructor loads the native library before any test body runs. Status
 * events collect in the statuses list, which tests read for the last or only status.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using CashGuardDevice;
using Dradario.Bribera.Client.Component.CashGuard;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Cash payments through Integration (008) and the generated cglogics wrapper (011) against the
    /// cash machine stand-in (stubs/CashGuardDevice, libcglogics.so).
    /// </summary>
    public class CashGuardTests
    {
        /// <summary>
        /// xunit builds a new instance for each test, so this list holds only the statuses raised
        /// during one test. LoggedOn and the last test subscribe it to StatusChanged.
        /// </summary>
        private readonly List<CashGuardStatus> statuses = new List<CashGuardStatus>();

        /// <summary>
        /// xunit runs shadow copies of the assemblies, away from libcglogics.so in the output folder,
        /// so the stand-in is loaded from there first; Mono then finds it by its name.
        /// </summary>
        public CashGuardTests()
        {
            // CodeBase gives the assembly's original location as a file URI, not the shadow copy's
            // location, hence the pass through Uri.LocalPath.
            string folder = Path.GetDirectoryName(new Uri(typeof(CashGuardTests).Assembly.CodeBase).LocalPath);
            // A zero handle means dlopen failed, which fails construction and so fails the test
            // before its body runs; RTLD_GLOBAL makes the library's symbols visible to later
            // lookups.
            Assert.NotEqual(IntPtr.Zero, dlopen(Path.Combine(folder, "libcglogics.so"), RTLD_NOW | RTLD_GLOBAL));
        }

        /// <summary>
        /// These are the Linux glibc values of the dlfcn.h flags.
        /// </summary>
        private const int RTLD_NOW = 2, RTLD_GLOBAL = 0x100;

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string file, int mode);

        /// <summary>A machine holding <paramref name="cashForChange"/>, initialised and logged on.</summary>
        private Integration LoggedOn(decimal cashForChange)
        {
            // Setup runs before the Integration is built, so Init and Login already see this much
            // change cash.
            StandIn.Setup(cashForChange);
            var cashGuard = new Integration("ttyS0", "1", "7");
            cashGuard.StatusChanged += statuses.Add;
            cashGuard.Init();
            cashGuard.Login();
            Assert.True(cashGuard.IsLoggedOn);
            return cashGuard;
        }

        [Fact]
        public void PaysFromTheInsertedCashAndGivesTheChange()
        {
            var cashGuard = LoggedOn(500m);
            StandIn.Insert(100m);
            StandIn.Insert(100m);
            // Two inserts of 100 add up to the 200 the Integration reports.
            Assert.Equal(200m, cashGuard.InsertedAmount);

            // Paying 150 from 200 inserted gives 200 − 150 = 50 change and nothing missing, and
            // the inserted amount goes back to 0.
            var payment = cashGuard.Pay(150m, "n/a");

            Assert.Equal(PaymentStatusEnum.Ok, payment.Status);
            Assert.Equal(150m, payment.Payment);
            Assert.Equal(50m, payment.Change);
            Assert.Equal(0m, payment.MissingAmount);
            Assert.Equal(0m, cashGuard.InsertedAmount);
            Assert.Equal(CashGuardStatusEnum.Idle, statuses[statuses.Count - 1].Status);
        }

        [Fact]
        public void CancelledPaymentReportsTheMachinesCancelAndReturnsTheCash()
        {
            var cashGuard = LoggedOn(500m);
            StandIn.Insert(100m);
            // The next Pay is cancelled by the machine, so the cash is returned and no change is
            // given.
            StandIn.CancelNextPayment();

            var payment = cashGuard.Pay(80m, "n/a");

            Assert.Equal(PaymentStatusEnum.Error, payment.Status);
            Assert.StartsWith("ACTION_CASH_CANCELLED", payment.Message);
            Assert.Equal(0m, payment.Change);
            Assert.Equal(0m, cashGuard.InsertedAmount);
        }

        [Fact]
        public void RefusesPaymentsTheMachineCannotComplete()
        {
            var cashGuard = new Integration("ttyS0", "1", "7");
            // An Integration that was never initialised or logged on refuses Pay with this
            // message.
            Assert.Equal("Not connected to CashGuard.", cashGuard.Pay(10m, "n/a").Message);

            cashGuard = LoggedOn(500m);
            StandIn.Insert(50m);
            // With 50 inserted against 80 due, 80 − 50 = 30 is missing and is shown with two
            // decimals; the inserted 50 stays in the machine.
            var payment = cashGuard.Pay(80m, "n/a");
            Assert.Equal(PaymentStatusEnum.Error, payment.Status);
            Assert.Equal("Amount due not reached: 30.00 missing", payment.Message);
            Assert.Equal(50m, cashGuard.InsertedAmount);
        }

        /// <summary>
        /// A payout of 50 against 100 change cash is covered (Idle, 0 missing); against 20 change
        /// cash it leaves 50 − 20 = 30 missing (MissingMeans).
        /// </summary>
        [Theory]
        [InlineData(100, 0, CashGuardStatusEnum.Idle)]
        [InlineData(20, 30, CashGuardStatusEnum.MissingMeans)]
        public void AskPayoutReportsWhatTheChangeCashCannotCover(int cashForChange, int missing, CashGuardStatusEnum status)
        {
            var cashGuard = LoggedOn(cashForChange);
            StandIn.Insert(100m);

            var ask = cashGuard.AskPayout(50m);

            Assert.Equal(status, ask.Status);
            Assert.Equal(missing, ask.MissingAmount);
        }

        [Fact]
        public void RegretHandsBackTheLastOrAllInsertedCash()
        {
            var cashGuard = LoggedOn(500m);
            StandIn.Insert(50m);
            StandIn.Insert(20m);

            // Without an argument only the last insert (20) is handed back, leaving 50;
            // Regret(true) hands back everything.
            cashGuard.Regret();
            Assert.Equal(50m, cashGuard.InsertedAmount);
            cashGuard.Regret(true);
            Assert.Equal(0m, cashGuard.InsertedAmount);
        }

        [Fact]
        public void InitWithoutPortReportsAnErrorAndLoginDoesNothing()
        {
            // With an empty port, Init raises exactly one Error status and sets neither flag, and
            // Login then raises no further status.
            var cashGuard = new Integration("", "1", "7");
            cashGuard.StatusChanged += statuses.Add;

            cashGuard.Init();
            cashGuard.Login();

            Assert.False(cashGuard.IsInitialized);
            Assert.False(cashGuard.IsLoggedOn);
            Assert.Equal(CashGuardStatusEnum.Error, Assert.Single(statuses).Status);
        }
    }
}
