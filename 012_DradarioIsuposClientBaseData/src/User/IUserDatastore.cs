/*
 * User store adding lookup by username, creation, and user lists, either all users or only active
 * ones through the bool overload.
 */
using System.Collections.Generic;
using Dradario.Isupos.Client.Base.Data.Common;


namespace Dradario.Isupos.Client.Base.Data.User
{
    public interface IUserDatastore : IDatastore<UserEntry>
    {
        UserEntry GetUserEntry(string Username);
        List<UserEntry> GetUserEntryList();
        UserEntry NewUserEntry();
        List<UserEntry> GetUserEntryList(bool onlyActive);
    }
}
