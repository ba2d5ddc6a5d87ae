/*
 * Terminal link choice: RS232 serial is 0 and the default, and Lan is 1.
 */
namespace Dradario.Isupos.Client.Base.Modules.BabsCreditCardPayment
{
    public enum ConnectionType
    {
        RS232,
        Lan
    }
}
