namespace Belrirex.Connect2T
{
    /// <summary>
    /// A class representing a dialog response in the Connect2T API
    /// </summary>
    public class DialogResponse : Transaction
    {
        /// <summary>
        /// Set message type to DialogResponse
        /// </summary>
        public DialogResponse() { _Type = Types.DialogResponse; }

        /// <summary>
        /// Outcome code of the dialog; null when the terminal sent none.
        /// </summary>
        public int? Result
        {
            get { return _Result; }
            set { _Result = value; }
        }

        /// <summary>
        /// The answer chosen in the terminal dialog, kept as raw text.
        /// </summary>
        public string DialogResult
        {
            get { return _DialogResult; }
            set { _DialogResult = value; }
        }

        /// <summary>
        /// Returned unchanged so the dialog reply can be matched to its request.
        /// </summary>
        public string EchoData
        {
            get { return _EchoData; }
            set { _EchoData = value; }
        }
    }
}
