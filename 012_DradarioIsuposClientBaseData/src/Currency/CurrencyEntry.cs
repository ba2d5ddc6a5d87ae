/*
 * Holds a currency's name and exchange rate and converts amounts with that rate.
 */
using System;

namespace Dradario.Isupos.Client.Base.Data.Currency
{
    [Serializable]
    public class CurrencyEntry
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public decimal ExchangeRate { get; set; }

        public bool ShowOnReceipt { get; set; }

        public override string ToString()
        {
            return String.Format("Name: {0}, Rate: {1}", Name, ExchangeRate);
        }

        /// <summary>
        /// Multiplies by the rate, so 200 at a rate of 0.1 gives 20.
        /// </summary>
        public decimal Convert(decimal total)
        {
            return total * ExchangeRate;
        }

    }
}
