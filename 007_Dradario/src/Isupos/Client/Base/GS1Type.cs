/*
 * Three GS1 cases. NotGS1 is 0, so an unset value means not GS1.
 */
namespace Dradario.Isupos.Client.Base
{
    public enum GS1Type
    {
        NotGS1,//0
        Price,//1
        Weight,//2
    }
}
