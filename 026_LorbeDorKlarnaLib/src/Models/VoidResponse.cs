namespace LorbeDor.Klarna.Lib.Models
{
    /// <summary>
    /// Server response to VoidRequest.
    /// </summary>
    public class VoidResponse
    {
    }
}
