namespace ralveRex.Lib.Std.Data.Common
{
    namespace Country
    {
        /// <summary>
        /// No explicit values, so Sweden is 0 and Norway is 1. Keep the order if the numbers are
        /// stored.
        /// </summary>
        public enum LegalCountry
        {
            Sweden,
            Norway,
            // The names the client's end-of-day module uses for the same two countries.
            SE = Sweden,
            Country_SE = Sweden,
            NO = Norway
        }
    }
}
