namespace Dradario.Bribera.BelnoBexLib.DataModel
{
    using System.Collections.Generic;

    /// <summary>
    /// A DisplayRequest that asks for input (it carries a PromptId), with the options offered.
    /// </summary>
    public class PromptEventArgs : System.EventArgs
    {
        public string PromptId { get; private set; }
        public List<string> Options { get; private set; }
        public string Type { get; set; }
        public bool Required { get; set; }
        public bool HasOptions { get { return this.Options.Count > 0; } }

        public PromptEventArgs(string promptId)
        {
            this.PromptId = promptId;
            this.Options = new List<string>();
        }

        public void AddOption(string option)
        {
            this.Options.Add(option);
        }

        public override string ToString()
        {
            return string.Format("Prompt {0} ({1}{2}): {3}", this.PromptId, this.Type, this.Required ? ", required" : "", string.Join(", ", this.Options.ToArray()));
        }
    }

    /// <summary>
    /// Raised when the TCP connection to the terminal is open.
    /// </summary>
    public class ConnectedEventArgs : System.EventArgs
    {
    }

    /// <summary>
    /// A terminal message that is not the message a mapper expects.
    /// </summary>
    public class RequestUnparsable : System.Exception
    {
        public RequestUnparsable(string message) : base(message) { }
    }
}
