/*
 * Three layout positions. Left is 0, the value an unset field takes.
 */
namespace Dradario.Isupos.Client.Base.Modules
{
    public enum ReceiptContainerLocationEnum
    {
        Left,
        Right,
        Fullscreen
    };
}
