namespace FenviFen.Cashier
{
    /// <summary>
    /// How the till is tied to central. The lower-case name of each value is a key prefix in the
    /// message centre, so every value keeps its own name.
    /// </summary>
    public enum StoreTypeEnum
    {
        None = 0,
        Manual = 1,
        CentralOrder = 2,
        CENTRAL_CLIENT = 3,
        CENTRAL_CLIENT_EXECUTER = 4,
        Coop = 5
    }
}
