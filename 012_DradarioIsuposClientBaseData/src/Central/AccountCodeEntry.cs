/*
 * Holds one accounting code: its VAT rate, account and cost dimensions, which sale kinds use it by
 * default, and optional take-away and service-repair overrides.
 */
namespace Dradario.Isupos.Client.Base.Data.Central
{
    public class AccountCodeEntry
    {
        private decimal _vatRate;

        public string Guid { get; set; }
        public decimal VatRate
        {
            get => _vatRate;
            // Dividing a decimal by one keeps its value but drops trailing zeros from its scale,
            // so 25.00 is stored as 25.
            set => _vatRate = value / 1.0000000000000000000000000000m;
        }
        public string Name { get; set; }
        public string Description { get; set; }
        public int Account { get; set; }
        public string CostCenter { get; set; }
        public string Project { get; set; }
        public string WageType { get; set; }
        public bool DefaultForServices { get; set; }
        public bool DefaultForGoods { get; set; }
        public bool DefaultForGiftCard { get; set; }
        public bool DefaultForPrepay { get; set; }
        public bool DefaultForCashRefundSlip { get; set; }
        public bool DefaultForCoupon { get; set; }
        public bool DefaultForValueCard { get; set; }
        public bool DefaultForGoodsMarginProfit { get; set; }
        public bool DefaultForBuyGoodsMarginProfit { get; set; }
        public bool DefaultForCommissionSale { get; set; }
        /// <summary>
        /// Null means no separate take-away or service-repair rate or account is given for this
        /// code.
        /// </summary>
        public decimal? VatRateTakeAway { get; set; }
        public int? AccountTakeAway { get; set; }
        public decimal? VatRateServiceRepair { get; set; }
        public int? AccountServiceRepair { get; set; }
    }
}
