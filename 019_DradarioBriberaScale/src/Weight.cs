/*
 * Holds a scale reading as an amount, a unit and a query status, and converts the amount between
 * units in place. ConvertTo picks a method for the target unit; that method scales Amount from the
 * current Unit by a power of ten and then sets Unit to the target. The constructor sets Kilograms
 * and 0. Status is left at Ok, the enum's zero value, so a reading without an explicit status
 * counts as successful.
 */
namespace Dradario.Bribera.Scale
{
    public class Weight
    {
        public WeightUnitEnum Unit { get; set; }
        public decimal Amount { get; set; }
        public WeightStatusEnum Status { get; set; }

        protected WeightUnitEnum requestedUnit { get; set; }

        public Weight()
        {
            Unit = WeightUnitEnum.Kilograms;
            Amount = 0;
        }

        public override string ToString()
        {
            // Prints three decimals, so 1.5 kilograms gives 1.500 Kilograms [Status: Ok]; the
            // decimal separator follows the current culture.
            return string.Format("{0:0.000} {1} [Status: {2}]", Amount, Unit, Status);
        }

        /// <summary>
        /// Hectograms is not handled as a target, so requesting it leaves the weight unchanged.
        /// </summary>
        public void ConvertTo(WeightUnitEnum requestedUnit)
        {
            if (requestedUnit == this.Unit)
                return;

            switch (requestedUnit)
            {
                case WeightUnitEnum.Grams:
                    this.ConvertToGrams();
                    break;

                case WeightUnitEnum.Kilograms:
                    this.ConvertToKilograms();
                    break;

                case WeightUnitEnum.Tons:
                    this.ConvertToTons();
                    break;
            }
        }

        /// <summary>
        /// Example: 1.325 kg becomes 1325 g. Grams pass through with only the unit
        /// relabelled.
        /// </summary>
        protected void ConvertToGrams()
        {
            switch (this.Unit)
            {
                case WeightUnitEnum.Kilograms:
                    this.Amount *= 1000;
                    break;

                case WeightUnitEnum.Tons:
                    this.Amount *= 1000000;
                    break;

                case WeightUnitEnum.Hectograms:
                    this.Amount *= 100;
                    break;
            }

            this.Unit = WeightUnitEnum.Grams;
        }

        protected void ConvertToKilograms()
        {
            switch (this.Unit)
            {
                case WeightUnitEnum.Grams:
                    // For example, 2500 g becomes 2.5 kg; decimal division keeps these powers of
                    // ten exact.
                    this.Amount = this.Amount / 1000;
                    break;

                case WeightUnitEnum.Tons:
                    this.Amount = this.Amount * 1000;
                    break;

                case WeightUnitEnum.Hectograms:
                    this.Amount = this.Amount / 10;
                    break;
            }

            this.Unit = WeightUnitEnum.Kilograms;
        }

        protected void ConvertToTons()
        {
            switch (this.Unit)
            {
                case WeightUnitEnum.Grams:
                    this.Amount = this.Amount / 1000000;
                    break;

                case WeightUnitEnum.Kilograms:
                    // For example, 1500 kg becomes 1.5 t.
                    this.Amount = this.Amount / 1000;
                    break;

                case WeightUnitEnum.Hectograms:
                    this.Amount = this.Amount / 10000;
                    break;
            }

            this.Unit = WeightUnitEnum.Tons;
        }
    }
}
