/*
 * Checks the receipt and article data classes on their own, with no till running: per-rate totals,
 * VAT, rounding and change of a ReceiptEntry, return rows, the lock on a completed receipt and a
 * discounted order row. Each check builds a receipt and adds rows through AddArticle. It then sets
 * by hand what the discount manager would set, the row's DiscountSum and the entries in Discount,
 * and calls Refresh before reading the totals. The assertions take prices as including VAT, so
 * 100.00 at 25 % carries 20.00 VAT.
 */
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.User;
using Xunit;

namespace Tests
{
    public class ClientDataTests
    {
        /// <summary>
        /// These settings are static on ArticleEntry and ReceiptEntry, so they hold for every
        /// receipt made afterwards in the process. xUnit builds a new instance for each check, so
        /// each check starts from the same values whichever check ran before.
        /// </summary>
        public ClientDataTests()
        {
            // The program configures the VAT rates, the accounts and the rounding (whole kronor) at
            // start.
            ArticleEntry.UseAccountCodesOnArticles = true;
            ArticleEntry.Vat0 = 0M;
            ArticleEntry.Vat1 = 25M;
            ArticleEntry.Vat2 = 12M;
            ReceiptEntry.RoundingType = 1;
        }

        /// <summary>
        /// Builds a catalogue article whose name is its number; price is the unit price including
        /// VAT and vat is the rate in percent.
        /// </summary>
        private static ArticleEntry Article(string number, decimal price, decimal vat)
        {
            return new ArticleEntry { ArticleNumber = number, Name = number, NetPrice = price, Vat = vat };
        }

        [Fact]
        public void TwoVatRatesDiscountAndRoundingGiveTotalsPerRate()
        {
            var receipt = new ReceiptEntry("1");
            // The returned row is kept so that the discount can refer to it by ArticleGuid and
            // raise its DiscountSum.
            ReceiptArticleEntry shirt = receipt.AddArticle(Article("1001", 100.00M, 25M), 2);
            receipt.AddArticle(Article("2002", 24.95M, 12M), 1);

            // 10 % off the shirts; the discount manager puts an article discount on its row.
            var discount = new ArticleDiscountEntry
            {
                ArticleNumber = "1001",
                DiscountType = DiscountType.Percent,
                Value = 10M,
                OrginalAmount = 100.00M,
                Quantity = 2,
            };
            discount.ArticleRefs.Add(shirt.ArticleGuid);
            receipt.Discount.Add(discount);
            // TotalDiscount is 10 % of OrginalAmount 100.00 times Quantity 2, which gives 20.00.
            // It is carried onto the row the way the discount manager would do it.
            shirt.DiscountSum += discount.TotalDiscount;
            receipt.PaymentCashAmount = 205.00M;
            // Refresh comes after the discount and the cash amount are set, because every total
            // asserted below is read after it.
            receipt.Refresh();

            Assert.Equal(20.00M, discount.TotalDiscount);
            // The rows at 25 % come to 2 × 100.00 − 20.00 = 180.00, whose VAT is 180.00 × 25 / 125
            // = 36.00.
            Assert.Equal(180.00M, receipt.TotalAmountIncVatForVat(25M));
            Assert.Equal(24.95M, receipt.TotalAmountIncVatForVat(12M));
            Assert.Equal(36.00M, receipt.TotalVAT[25M]);   // 40.00 less the 4.00 VAT of the discount
            // 24.95 × 12 / 112 = 2.673…, which is kept as 2.67; 36.00 + 2.67 = 38.67.
            Assert.Equal(2.67M, receipt.TotalVAT[12M]);
            Assert.Equal(38.67M, receipt.TotalVATSum);
            Assert.Equal(205.00M, receipt.TotalNetPrice);  // 204.95 paid in cash, rounded
            // 180.00 + 24.95 = 204.95, which rounds to the whole krona 205.00 under RoundingType 1
            // and leaves 0.05; the 205.00 paid in cash then gives no change.
            Assert.Equal(0.05M, receipt.Rounding);
            Assert.Equal(0M, receipt.Exchange);
        }

        [Fact]
        public void OrderAndReceiptPercentDiscountsLeaveTheVatOfWhatIsPaid()
        {
            var receipt = new ReceiptEntry("1");
            ReceiptArticleEntry row = receipt.AddArticle(Article("1001", 100.00M, 25M), 1);
            receipt.Discount.Add(new V3OrderDiscountEntry { DiscountType = DiscountType.Percent, Value = 10M });
            receipt.Discount.Add(new ReceiptDiscountEntry { DiscountType = DiscountType.Percent, Value = 10M });
            // The discount manager takes 10 % of 100.00, then 10 % of the 90.00 left.
            row.DiscountSum = 10.00M + 9.00M;
            receipt.Refresh();

            // 100.00 − 19.00 = 81.00 at 25 %, with VAT 81.00 × 25 / 125 = 16.20.
            Assert.Equal(81.00M, receipt.TotalAmountIncVatForVat(25M));
            Assert.Equal(16.20M, receipt.TotalVAT[25M]);
        }

        [Fact]
        public void RefundRowGivesNegativeSums()
        {
            var receipt = new ReceiptEntry("1");
            receipt.AddArticle(Article("1001", 100.00M, 25M), 2);
            // Returning three of the two sold turns the row into a return of one.
            ReceiptArticleEntry row = receipt.AddArticle(Article("1001", 100.00M, 25M), 3, isReturn: true);

            // The return is merged with the sale of the same article, so only one row is left: 2
            // sold less 3 returned is one returned at −100.00 with −20.00 VAT.
            Assert.Single(receipt.Articles);
            Assert.True(row.ReturnedArticle);
            Assert.Equal(1M, row.Quantity);
            Assert.Equal(-100.00M, row.NetPriceSum);
            Assert.Equal(-20.00M, receipt.TotalVAT[25M]);
            Assert.Equal(-20.00M, receipt.TotalVATSum);
            Assert.Equal(-100.00M, receipt.TotalNetPrice);
        }

        [Fact]
        public void CompletedReceiptIsReadOnly()
        {
            var receipt = new ReceiptEntry("1");
            receipt.GetCurrentUserEntry += () => new UserEntry("1");
            receipt.Status = ReceiptEntryStatus.TransactionComplete;

            // Once Status is TransactionComplete, AddArticle throws ReceiptCompletedException
            // rather than adding the row.
            Assert.Throws<ReceiptCompletedException>(() => receipt.AddArticle(Article("1001", 100.00M, 25M), 1));
        }

        [Fact]
        public void ReturnedRowKeepsItsNegativeSumInTheCustomerDisplayList()
        {
            var receipt = new ReceiptEntry("1");
            receipt.AddArticle(Article("2002", 24.95M, 12M), 1);
            receipt.AddArticle(Article("1001", 100.00M, 25M), 1, isReturn: true);

            // The customer display lists the receipt's rows through VirtualArticleList.
            ReceiptArticleEntry shown = receipt.VirtualArticleList.Find(a => a.ArticleNumber == "1001");
            // The returned row keeps its negative sum in the display list, just as it does on the
            // receipt.
            Assert.Equal(-100.00M, shown.NetPriceSum);
        }

        [Fact]
        public void FortnoxOrderRowWithVatIncludedTakesThePercentDiscountIncludingVat()
        {
            // The Fortnox order dialog shows each row's total after its discount.
            var row = new Dradario.Isupos.Client.Base.Data.Fortnox.FortnoxOrderArticleEntry
            {
                ArticleNumber = "1001",
                VatIncluded = true,
                TotalPrice = 125.00M,
                Vat = 25M,
                Discount = 10M,
                DiscountType = FenviFen.Discount.DiscountType.Percent,
            };

            // With VatIncluded the 10 % is taken off the TotalPrice that includes VAT: 125.00 ×
            // 0.90 = 112.50.
            Assert.Equal(112.50M, row.TotalPriceIncVatIncDiscount);
        }
    }
}
