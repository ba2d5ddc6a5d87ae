namespace TeldeLor.Api
{
    /// <summary>
    /// RECEIPT_NORMAL is the normal receipt to send. RECEIPT_COPY the receipt will be
    /// marked as a copy on the ZRP. The DRIFTESTTYP element will be set to
    /// 71 if the receipt type is RECEIPT_NORMAL and to 69 if the receipt type is
    /// RECEIPT_COPY.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("DE7AEEF9-ED60-4C1E-B821-85AE80B849D8")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum CommunicationReceipt
    {
        /// <summary>
        /// These values cross the COM boundary as plain integers, so existing register software
        /// depends on each number staying as it is.
        /// </summary>
        RECEIPT_NORMAL = 0, //  Normal registration of receipt
        RECEIPT_COPY = 1, //  Registration as a receipt copy
        RECEIPT_TRAINING = 2, //  Training registration, no saving
        RECEIPT_PRO_FORMA = 3   //  Pro forma registration, no registration on the ZRP
    }
}
