using System;

namespace Dradario.Isupos.Client.Base.Data.Reports
{
    //Simple class to group the data needed for a card payment
    [Serializable]
    public class CardPaymentInfo
    {
        /// <summary>
        /// Serialized by its fields, so both values are written as they stand, null included.
        /// </summary>
        public string Account { get; set; }
        public string Name { get; set; }

    }
}
