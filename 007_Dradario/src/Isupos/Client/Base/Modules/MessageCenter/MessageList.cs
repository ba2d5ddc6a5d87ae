/*
 * Holds a settable list of message entries; the constructor leaves Entries null.
 */
namespace Dradario.Isupos.Client.Base.Modules.MessageCenter
{
    public class MessageList
    {
        public System.Collections.Generic.List<MessageEntry> Entries { get; set; }

        public MessageList()
        {
        }
    }
}
