/*
 * Two message directions. ToTerminal is 0, the value an unset field holds.
 */
namespace Dradario.Isupos.Client.Base.Modules.BabsCreditCardPayment.Protocol
{
    public enum CommandDirection
    {
        ToTerminal,
        ToCashier
    };
}
