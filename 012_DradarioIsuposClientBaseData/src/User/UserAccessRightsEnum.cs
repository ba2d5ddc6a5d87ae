/*
 * User rights levels; User is zero, the value of an unset field.
 */
namespace Dradario.Isupos.Client.Base.Data.User {
    public enum UserAccessRightsEnum {
        User,
        Administrator,
        SelfService,
        SoldatixSuperUser
    }
}
