/*
 * Two module kinds. UI is 0, so an unset value reads as UI.
 */
namespace Dradario.Isupos.Client.Base
{
    public enum ModuleTypeEnum
    {
        UI,
        DataStorage
    };
}
