/*
 * Two placements. Background is 0 and is the default, and Beside is 1.
 */
namespace Dradario.Isupos.Client.Base.Modules
{
    public enum ImageLocation
    {
        Background,
        Beside
    }
}
