namespace Dradario.Isupos.Client.EsentDatastore.User
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Runtime.Serialization.Formatters.Binary;
	using System.Text;
	using Dradario.Isupos.Client.Base.Data.Common;
	using Dradario.Isupos.Client.Base.Data.User;
	using Microsoft.Isam.Esent.Interop;

	/// <summary>
	/// Provides methods for managing user entries within a database using the Esent Interop framework.
	/// </summary>
	public class UserDatastore : BaseDatastore, IUserDatastore
	{
		/// <summary>
		/// Each instance hooks DatabaseCreated, so whenever a fresh user database is created
		/// through this datastore, a default administrator is stored into it.
		/// </summary>
		public UserDatastore(DatabaseDefinition Definition) : base(Definition)
		{
			DatabaseCreated += HandleDatabaseCreated;
		}

		/// <summary>
		/// Retrieves a user entry from the database based on the provided username.
		/// </summary>
		/// <param name="Username">The username of the user entry to retrieve.</param>
		/// <returns>The user entry associated with the provided username, or null if no such user exists.</returns>
		public UserEntry GetUserEntry(string Username)
		{
			UserEntry Utmp =null;

			// Every call opens its own session and attaches and opens the database again, so no
			// cursor or session state is carried between calls.
			using (var session = new Session(Instance))
			{
				Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
				JET_DBID dbid;
				Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

				TableDefinition TableDef = _definition.Tables["User"];

				using (var table = new Table(session, dbid, TableDef.Name, OpenTableGrbit.None))
				{
					// Lookup uses the Username index with a Unicode key; the same encoding must be
					// used when the column is written, or seeks will miss.
					Api.JetSetCurrentIndex(session, table, TableDef.Indexes["Username"].Name);
					Api.MakeKey(session, table, Username, Encoding.Unicode, MakeKeyGrbit.NewKey);

					// On no exact match the method returns null rather than throwing.
					if (Api.TrySeek(session, table, SeekGrbit.SeekEQ))
					{
						var columnIds = Api.GetColumnDictionary(session, table);
						JET_COLUMNID colIdId = columnIds[TableDef.Columns["Id"].Name];
						JET_COLUMNID colIdData = columnIds[TableDef.Columns["Data"].Name];

						// The Id column lives outside the serialized blob, so DatastoreId is
						// copied onto the deserialized entry afterwards; Store relies on it being
						// non-zero for existing rows.
						int TmpId = Api.RetrieveColumnAsInt32(session, table, colIdId).Value;

						var ms = new System.IO.MemoryStream(Api.RetrieveColumn(session, table, colIdData));
						var bf = new BinaryFormatter();
						Utmp = (UserEntry)bf.Deserialize(ms);
						ms.Close();

						Utmp.DatastoreId = TmpId;
					}
				}
			}
			return Utmp;
		}

		/// <summary>
		/// Retrieves a list of user entries from the database.
		/// </summary>
		/// <param name="onlyActive">A boolean value indicating whether to retrieve only active user entries.</param>
		/// <returns>A list of user entries.</returns>
		public List<UserEntry> GetUserEntryList(bool onlyActive)
		{
			var userList = new List<UserEntry>();

			using (var session = new Session(Instance))
			{
				Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
				JET_DBID dbid;
				Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

				TableDefinition TableDef = _definition.Tables["User"];
				using (var table = new Table(session, dbid, TableDef.Name, OpenTableGrbit.None))
				{
					var columnIds = Api.GetColumnDictionary(session, table);
					JET_COLUMNID colIdId = columnIds[TableDef.Columns["Id"].Name];
					JET_COLUMNID colIdData = columnIds[TableDef.Columns["Data"].Name];

					// An empty table gives an empty list, never null.
					if (Api.TryMoveFirst(session, table))
					{
						do
						{
							UserEntry Utmp = null;

							int TmpId = Api.RetrieveColumnAsInt32(session, table, colIdId).Value;

							var ms = new System.IO.MemoryStream(Api.RetrieveColumn(session, table, colIdData));
							var bf = new BinaryFormatter();
							Utmp = (UserEntry)bf.Deserialize(ms);
							ms.Close();

							Utmp.DatastoreId = TmpId;

							// Inactive users are still deserialized; the filter is applied only
							// after reading each row.
							if(!onlyActive || Utmp.IsActive)
								userList.Add(Utmp);
						} while (Api.TryMoveNext(session, table));
					}
				}
			}
			return userList;
		}

		/// <summary>
		/// Returns a list of all users in the system.
		/// </summary>
		/// <returns>A list of UserEntry objects representing all users.</returns>
		public List<UserEntry> GetUserEntryList()
		{
			return GetUserEntryList(false);
		}

		/// <summary>
		/// Deletes a user from the system.
		/// </summary>
		/// <param name="User">The user to be deleted.</param>
		public void Delete(UserEntry User)
		{
			using (var session = new Session(Instance))
			{
				Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
				JET_DBID dbid;
				Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

				TableDefinition TableDef = _definition.Tables["User"];
				using (var table = new Table(session, dbid, TableDef.Name, OpenTableGrbit.None))
				{
					// Deletion is keyed by Username, not DatastoreId, so an entry whose username
					// was changed in memory but not stored deletes the row under its new name, if
					// any.
					Api.JetSetCurrentIndex(session, table, TableDef.Indexes["Username"].Name);
					Api.MakeKey(session, table, User.Username, Encoding.Unicode, MakeKeyGrbit.NewKey);

					// A missing user is silently ignored.
					if (Api.TrySeek(session, table, SeekGrbit.SeekEQ))
					{
						using (var transaction = new Transaction(session))
						{
							Api.JetDelete(session, table);
							transaction.Commit(CommitTransactionGrbit.None);
						}
					}
				}
			}
		}

		/// <summary>
		/// Stores the specified UserEntry in the datastore. If the UserEntry does not exist in the datastore, it will be added. Otherwise, the existing UserEntry will be updated.
		/// </summary>
		/// <param name="User">The UserEntry to store.</param>
		public void Store(UserEntry User)
		{
			// A DatastoreId of 0 marks an entry never stored; any other value is treated as an
			// existing row Id.
			if (User.DatastoreId == 0)
			{
				AddUser(User);
			}
			else
			{
				UpdateUser(User);
			}
		}

		public UserEntry NewUserEntry()
		{
			return new UserEntry("");
		}

		/// <summary>
		/// Adds a user to the user datastore.
		/// </summary>
		/// <param name="User">The user to be added.</param>
		/// <remarks>
		/// This method adds a user to the user datastore. The method opens a database connection, starts a transaction, inserts a new row into the user table, sets the column values, and saves the changes. Finally, it commits the transaction.
		/// </remarks>
		protected void AddUser(UserEntry User)
		{
			using (var session = new Session(Instance))
			{
				Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
				JET_DBID dbid;
				Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

				TableDefinition TableDef = _definition.Tables["User"];
				using (var table = new Table(session, dbid, TableDef.Name, OpenTableGrbit.None))
				{
					var columnIds = Api.GetColumnDictionary(session, table);
					JET_COLUMNID colIdId = columnIds[TableDef.Columns["Id"].Name];
					JET_COLUMNID colIdUsername = columnIds[TableDef.Columns["Username"].Name];
					JET_COLUMNID colIdData = columnIds[TableDef.Columns["Data"].Name];

					using (var transaction = new Transaction(session))
					{
						using (var upd = new Update(session, table, JET_prep.Insert))
						{
							// RetrieveCopy reads the value the prepared insert record already
							// holds for Id, so the entry learns its Id before being serialized.
							int? nId = Api.RetrieveColumnAsInt32(session, table, colIdId, RetrieveColumnGrbit.RetrieveCopy);
							// Set before serialization so the stored blob carries the same Id as
							// the row.
							User.DatastoreId = nId.Value;

							Api.SetColumn(session, table, colIdUsername, User.Username, Encoding.Unicode);
							Api.SerializeObjectToColumn(session, table, colIdData, User);

							upd.Save();
						}
						transaction.Commit(CommitTransactionGrbit.None);
					}
				}
			}
		}

		/// <summary>
		/// Updates the user information in the datastore.
		/// </summary>
		/// <param name="User">The user entry to update.</param>
		protected void UpdateUser(UserEntry User)
		{
			using (var session = new Session(Instance))
			{
				Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
				JET_DBID dbid;
				Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

				TableDefinition TableDef = _definition.Tables["User"];
				using (var table = new Table(session, dbid, TableDef.Name, OpenTableGrbit.None))
				{
					var columnIds = Api.GetColumnDictionary(session, table);
					JET_COLUMNID colIdId = columnIds[TableDef.Columns["Id"].Name];
					JET_COLUMNID colIdUsername = columnIds[TableDef.Columns["Username"].Name];
					JET_COLUMNID colIdData = columnIds[TableDef.Columns["Data"].Name];

					Api.JetSetCurrentIndex(session, table, TableDef.Indexes["Id"].Name);
					// Updates seek by Id, so the username itself may change; the Username column
					// and blob are both rewritten to stay consistent.
					Api.MakeKey(session, table, User.DatastoreId, MakeKeyGrbit.NewKey);

					// If no row has this Id, nothing is written and no error is raised.
					if (Api.TrySeek(session, table, SeekGrbit.SeekEQ))
					{
						using (var transaction = new Transaction(session))
						{
							using (var upd = new Update(session, table, JET_prep.Replace))
							{
								Api.SetColumn(session, table, colIdUsername, User.Username, Encoding.Unicode);
								Api.SerializeObjectToColumn(session, table, colIdData, User);

								upd.Save();
							}
							transaction.Commit(CommitTransactionGrbit.None);
						}
					}
				}
			}
		}

		/// <summary>
		/// Handles the event when the Database is created. Adds the Administrator user to the Database.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void HandleDatabaseCreated(object sender, DatabaseCreatedArgs e)
		{
			// The default administrator's username and password are both "1".
			var administrator = new UserEntry("1");
			administrator.Firstname = "Administrator";
			administrator.AccessRight = UserAccessRightsEnum.Administrator;
			administrator.Password = "1";

			// DatastoreId is 0 here, so Store takes the insert path.
			Store(administrator);
		}
	}
}
