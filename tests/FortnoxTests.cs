/*
 * Books an end-of-day report as a Fortnox voucher through Connector against a local FortnoxApi. It
 * then shows that a report the service cannot take is kept as an XML file in the cache folder and
 * sent later by ResendAllCachedFiles. ConnectionCredentials.ServerUrl is static, so it is set
 * before each step to the server that step must reach.
 */
using System;
using System.IO;
using System.Linq;
using Dradario.Isupos.Fortnox;
using Dradario.Isupos.Fortnox.EndOfDay;
using FortnoxAPILibrary;
using StandIns;
using Xunit;

namespace Tests
{
    public class FortnoxTests
    {
        static Report EndOfDay()
        {
            var report = new Report { Description = "Z-rapport 7", TransactionDate = new DateTime(2026, 12, 12), VoucherSeries = "K", CashRegisterId = "POS1", ReportId = 7 };
            // Adds one account row with its signed amount. The six amounts balance to zero: 300 +
            // 260 = 560 on one side against 400 + 100 + 53.57 + 6.43 = 560 on the other.
            void Add(string number, decimal amount) { var a = new Dradario.Isupos.Fortnox.EndOfDay.Account { Number = number }; a.SetAmount(amount); report.Accounts.Add(a); }
            Add("1910", 300m);      // cash
            Add("1580", 260m);      // card
            Add("3001", -400m);     // sales 25 %
            Add("2611", -100m);     // VAT 25 %
            Add("3002", -53.57m);   // sales 12 %
            Add("2621", -6.43m);    // VAT 12 %
            return report;
        }

        [Fact]
        public void EndOfDayIsBookedAsABalancedVoucherAndCachedWhileTheServiceIsDown()
        {
            var cache = Path.Combine(Path.GetTempPath(), "fortnox" + Guid.NewGuid().ToString("N"));
            var connector = new Connector("token", cache);
            using (var api = new FortnoxApi())
            {
                // Every account the report uses is known to the server, and each one's description
                // is "Konto" followed by its number.
                foreach (var n in new[] { "1910", "1580", "3001", "2611", "3002", "2621" }) api.Accounts[n] = "Konto " + n;
                ConnectionCredentials.ServerUrl = api.Url;

                connector.RegisterEODReport(EndOfDay());
                var voucher = api.Vouchers.Single();
                Assert.Equal(6, voucher["VoucherRows"].Count());
                // The transaction date goes out in year-month-day form.
                Assert.Equal("2026-12-12", (string)voucher["TransactionDate"]);
                Assert.Equal("Konto 1910", connector.ValidateAccount("1910").Description);
                // An account the server does not know gives null rather than an exception.
                Assert.Null(connector.ValidateAccount("9999"));
            }

            // Nothing listens at this address, so the booking throws FortnoxException and leaves
            // the report behind as a single XML file in the cache.
            ConnectionCredentials.ServerUrl = "http://127.0.0.1:1/";
            Assert.Throws<FortnoxException>(() => connector.RegisterEODReport(EndOfDay()));
            Assert.Single(Directory.GetFiles(cache, "*.xml"));

            using (var api = new FortnoxApi())
            {
                foreach (var n in new[] { "1910", "1580", "3001", "2611", "3002", "2621" }) api.Accounts[n] = "Konto " + n;
                ConnectionCredentials.ServerUrl = api.Url;
                // The cached report is booked on the new server once, and its file is removed.
                connector.ResendAllCachedFiles();
                Assert.Single(api.Vouchers);
                Assert.Empty(Directory.GetFiles(cache, "*.xml"));
            }
        }
    }
}
