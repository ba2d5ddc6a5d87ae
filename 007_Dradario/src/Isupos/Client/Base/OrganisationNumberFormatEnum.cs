/*
 * Two format choices. Swedish is 0, so it is the default.
 */
namespace Dradario.Isupos.Client.Base
{
    public enum OrganisationNumberFormatEnum
    {
        Swedish,//0
        Generic,//1
    };
}
