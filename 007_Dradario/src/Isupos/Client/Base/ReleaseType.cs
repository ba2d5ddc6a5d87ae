/*
 * Four release stages valued 0 to 3 in declaration order. Debug is 0 and is the default.
 */
namespace Dradario.Isupos.Client.Base
{
    public enum ReleaseType
    {
        Debug, 
        Alpha,
        Beta,
        Release

    }
}
