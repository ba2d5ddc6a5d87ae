namespace LorbeDor.Klarna.Lib.Models
{
    /// <summary>
    /// The VoidRequest message can be used to cancel an order.<br>
    /// Response Codes:<br>
    /// <b>204</b> - order canceled.<br>
    /// <b>400</b> - data error in the request message.<br>
    /// <b>401</b> - invalid credentials, which indicates wrong merchantID or sharedSecret.<br>
    /// <b>404</b> - invoice not found, which indicates an unknown inovice in the transaction.<br>
    /// <b>500</b> - internal server error.
    /// </summary>
    public class VoidRequest
    {
    }
}
