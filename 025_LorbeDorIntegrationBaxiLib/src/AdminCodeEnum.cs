namespace LorbeDor.Integration.Baxi.Lib
{
    /// <summary>
    /// Specifies the operation to execute.
    /// </summary>
    public enum AdminCodeEnum
    {
        /// <summary>
        /// Reconciliation Report.
        /// </summary>
        Reconciliation = 12592,

        /// <summary>
        /// Transaction Cancel.
        /// </summary>
        Cancel = 12594,

        /// <summary>
        /// Transaction Annul.
        /// </summary>
        Annul = 12596,

        /// <summary>
        /// X-Report.
        /// </summary>
        XReport = 12598,

        /// <summary>
        /// Z-Report.
        /// </summary>
        ZReport = 12599,

        /// <summary>
        /// Start Software Download.
        /// </summary>
        StartSoftwareDownload = 12606,

        /// <summary>
        /// Start Dataset Download.
        /// </summary>
        StartDatasetDownload = 12607,
    }
}
