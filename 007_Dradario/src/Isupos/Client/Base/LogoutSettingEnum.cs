/*
 * Same members and values as AutomaticHideOnLogoutEnum. Usersetting is 0 and is the default.
 */
namespace Dradario.Isupos.Client.Base
{
    public enum LogoutSettingEnum
    {
        Usersetting,
        Yes,
        No
    }
}
