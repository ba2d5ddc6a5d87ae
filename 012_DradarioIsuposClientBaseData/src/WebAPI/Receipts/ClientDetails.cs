/*
 * Identifiers of a client: its id, serial number and register number, all as strings.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public class ClientDetails
    {
        public string ClientId { get; set; }
        public string ClientSerialNumber { get; set; }
        public string RegisterNumber { get; set; }
    }
}
