/*
 * Keeps the header message and sets HasChanges whenever a different value is assigned, so the
 * caller can decide whether to raise an update.
 */
namespace Dradario.Isupos.Client.Base.Modules.MessageCenter
{
    using log4net;
    using Newtonsoft.Json;

    public class Notifications
    {
        private string _headerMessage { get; set; }
        public bool HasChanges { get; set; }

        public string HeaderMessage
        {
            get
            {
                return _headerMessage;
            }
            set
            {
                // HasChanges is only ever set to true here; clearing it is left to callers.
                if (_headerMessage != value) HasChanges = true;
                _headerMessage = value;
            }
        }
    }
}
