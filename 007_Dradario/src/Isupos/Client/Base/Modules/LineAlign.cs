/*
 * Horizontal alignment: Left, Center or Right. Left is 0 and is the default.
 */
namespace Dradario.Isupos.Client.Base.Modules
{
    public enum LineAlign
    {
        Left,
        Center,
        Right
    }
}
