namespace Dradario.Isupos.Client.Base.Modules.EOD
{
    public static class EodSettings
    {
        /// <summary>
        /// Storage key for the setting. Changing it reads and writes a different stored value.
        /// </summary>
        private const string _autoCashFloatSetting = "Eod.CashFloatToNextDay";

        /// <summary>
        /// Automatic transfer of the cash float from one day to the next at end of day.
        /// </summary>
        public static bool AutomaticCashFloat
        {
            // Reads false when the setting has never been stored.
            get { return Cashier.GetSetting(_autoCashFloatSetting, false); }
            set { Cashier.SetSetting(_autoCashFloatSetting, value); }
        }
    }
}
