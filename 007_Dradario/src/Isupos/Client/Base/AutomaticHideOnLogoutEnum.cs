/*
 * Three-way setting valued 0 to 2. Usersetting is 0, so an unset field holds Usersetting.
 */
namespace Dradario.Isupos.Client.Base
{
    public enum AutomaticHideOnLogoutEnum
    {
        Usersetting,
        Yes,
        No
    }
}
