namespace FenviFen.TicketOrder
{
    /// <summary>
    /// Status of one ticket. No code names a value, so only the numbers central sends are known.
    /// </summary>
    public enum TicketStatus
    {
    }

    /// <summary>
    /// Print status of one ticket. No code names a value, so only the numbers central sends are
    /// known.
    /// </summary>
    public enum TicketPrintStatus
    {
    }
}
