/*
 * Holds one VAT rate and its amount. Percentage must lie from 0 to 99 inclusive, or the setter
 * throws ArgumentOutOfRangeException; Amount is not checked. The parameterless constructor leaves
 * both values at 0.
 */
namespace TeldeLor.Api
{
    public class ReceiptVatEntry
    {
        private decimal _percentage;

        public decimal Percentage
        {
            get { return _percentage; }
            set
            {
                if (value < 0M || value > 99M)
                {
                    throw new System.ArgumentOutOfRangeException("Percentage");
                }
                _percentage = value;
            }
        }

        public decimal Amount { get; set; }

        public ReceiptVatEntry()
        {
        }

        public ReceiptVatEntry(decimal percentage, decimal amount)
        {
            Percentage = percentage;
            Amount = amount;
        }
    }
}
