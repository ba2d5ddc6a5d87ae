namespace FenviFen.Article
{
    /// <summary>
    /// Article type in the shared order model. The client maps its own type to this one by name,
    /// so the numbers need not match the client's.
    /// </summary>
    public enum ArticleTypeEnum
    {
        Unknown = 0,
        Default = 1,
        Invoice = 2,
        Table = 3,
        InvAdj = 4,
        Delivery = 5,
        Receivables = 6,
        BookedInvoice = 7,
        Parcel = 8,
        Return = 9,
        BringForeward = 10,
        PickingPoint = 11,
        Contractors = 12
    }
}
