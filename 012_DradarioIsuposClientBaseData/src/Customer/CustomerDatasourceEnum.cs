namespace Dradario.Isupos.Client.Base.Data.Customer
{

    /// <summary>
    /// NotSet is 0 and is the default.
    /// </summary>
    public enum CustomerDatasourceEnum
    {
        NotSet,
        OfflineWithCentral,
        Online,
        /// <summary>Customers come from the Visma Business employee register (no customer statistics).</summary>
        VismaBusinessEmployee,

        Local = NotSet
    }
}
