using System;
using System.Runtime.Serialization;
using Dradario.Isupos.Client.Base.Data.Common;

namespace Dradario.Isupos.Client.Base.Data.User
{
    /// <summary>
    /// A cashier login. Stored through ISerializable under named keys; the reader skips keys it
    /// does not know, so data written with fewer or more keys still loads.
    /// </summary>
    [Serializable]
    public class UserEntry : DataEntry, ISerializable
    {
        /// <summary>
        /// Set by the datastore: gives the article access rights for a user type from the settings.
        /// Without it every article is allowed.
        /// </summary>
        public static Func<UserAccessRightsEnum, ArticleAccessRights> ArticleAccessRightsProvider { get; set; }

        public string Username { get; set; }
        public string Password { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public UserAccessRightsEnum AccessRight { get; set; }
        public bool IsActive { get; set; }

        /// <summary>
        /// The login was created from the central server's cashier users.
        /// </summary>
        public bool CentralAccount { get; set; }

        /// <summary>
        /// The central server's id of the user.
        /// </summary>
        public string Guid { get; set; }
        public bool HideOnAutomaticLogout { get; set; }
        public bool LogoutOnCloseReceipt { get; set; }

        /// <summary>
        /// The legal entity the user sells for; "" is the main one.
        /// </summary>
        public string Legal { get; set; }
        public DateTime CreatedTime { get; set; }

        public string Fullname
        {
            get { return ((Firstname ?? "") + " " + (Lastname ?? "")).Trim(); }
        }

        public bool IsAdmin
        {
            get { return AccessRight == UserAccessRightsEnum.Administrator || AccessRight == UserAccessRightsEnum.SoldatixSuperUser; }
        }

        public bool IsSelfService
        {
            get { return AccessRight == UserAccessRightsEnum.SelfService; }
        }

        public UserEntry(string username)
        {
            Username = username;
            Password = "";
            Firstname = "";
            Lastname = "";
            Legal = "";
            AccessRight = UserAccessRightsEnum.User;
            IsActive = true;
            CreatedTime = DateTime.Now;
        }

        public ArticleAccessRights GetArticleAccessRights()
        {
            return ArticleAccessRightsProvider?.Invoke(AccessRight) ?? new ArticleAccessRights(true, true);
        }

        public UserEntry(SerializationInfo info, StreamingContext ctxt)
        {
            Legal = "";
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                switch (enumerator.Name)
                {
                    case "_username": Username = (string)enumerator.Value; break;
                    case "_password": Password = (string)enumerator.Value; break;
                    case "_firstname": Firstname = (string)enumerator.Value; break;
                    case "_lastname": Lastname = (string)enumerator.Value; break;
                    case "_accessRight": AccessRight = (UserAccessRightsEnum)enumerator.Value; break;
                    case "_isActive": IsActive = (bool)enumerator.Value; break;
                    case "_centralAccount": CentralAccount = (bool)enumerator.Value; break;
                    case "_guid": Guid = (string)enumerator.Value; break;
                    case "_hideOnAutomaticLogout": HideOnAutomaticLogout = (bool)enumerator.Value; break;
                    case "_logoutOnCloseReceipt": LogoutOnCloseReceipt = (bool)enumerator.Value; break;
                    case "_legal": Legal = (string)enumerator.Value ?? ""; break;
                    case "_createdTime": CreatedTime = (DateTime)enumerator.Value; break;
                }
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("_username", Username);
            info.AddValue("_password", Password);
            info.AddValue("_firstname", Firstname);
            info.AddValue("_lastname", Lastname);
            info.AddValue("_accessRight", AccessRight);
            info.AddValue("_isActive", IsActive);
            info.AddValue("_centralAccount", CentralAccount);
            info.AddValue("_guid", Guid);
            info.AddValue("_hideOnAutomaticLogout", HideOnAutomaticLogout);
            info.AddValue("_logoutOnCloseReceipt", LogoutOnCloseReceipt);
            info.AddValue("_legal", Legal);
            info.AddValue("_createdTime", CreatedTime);
        }
    }
}
