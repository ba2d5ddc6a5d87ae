namespace Dradario.Bribera.BelnoBexLib
{
    /// <summary>
    /// Terminal.Connect was called while a connection is open.
    /// </summary>
    public class AlreadyConnectedException : System.Exception
    {
        public AlreadyConnectedException() : base("Already connected to the terminal") { }
    }
}
