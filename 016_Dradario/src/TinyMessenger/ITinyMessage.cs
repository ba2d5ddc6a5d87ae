namespace TinyMessenger
{
    /// <summary>
    /// The Tiny Messenger Message contract
    /// </summary>
    public interface ITinyMessage
    {
        /// <summary>
        /// Gets the sender reference
        /// </summary>
        /// <value>The sender reference.</value>
        object Sender { get; }
    }
}
