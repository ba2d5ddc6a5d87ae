/*
 * Chooses Test or Live; Mapper turns these into Sandbox and Production.
 */
namespace Dradario.Isupos.PayworksLib.DataModel
{
    public enum PayworksEnvironment
    {
        Test,
        Live
    }
}
