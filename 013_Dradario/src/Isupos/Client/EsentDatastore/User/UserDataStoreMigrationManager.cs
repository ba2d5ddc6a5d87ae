/*
 * Runs one migration step that opens a UserDatastore, creates or refreshes the svc_superuser entry
 * with fixed names and superuser rights, then disconnects.
 */
namespace Dradario.Isupos.Client.EsentDatastore.User
{
    /// <summary>
    /// Applies migrations to the user datastore.
    /// </summary>
    public class UserDataStoreMigrationManager
    {
        public void DoMigrations()
        {
            SuperuserMigration();
        }

        private void SuperuserMigration()
        {
            var userDataStore = new UserDatastore(new UserDatabaseDefinition());
            userDataStore.Connect();

            var superUserUsername = "svc_superuser";

            // A found entry keeps its DatastoreId, so Store updates that row; otherwise a fresh
            // entry is built and Store adds it when its DatastoreId is 0.
            var superuser = userDataStore.GetUserEntry(superUserUsername) ?? new(superUserUsername);

            superuser.Firstname = "Service";
            superuser.Lastname = "Superuser";
            superuser.AccessRight = Base.Data.User.UserAccessRightsEnum.SoldatixSuperUser;

            userDataStore.Store(superuser);

            userDataStore.Disconnect();
        }
    }
}
