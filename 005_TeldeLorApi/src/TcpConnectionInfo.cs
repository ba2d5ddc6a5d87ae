/*
 * Describes an HTTP or HTTPS link to the unit: a host URI whose path is replaced by "/xccsp", plus
 * a user name and password. It can be built from separate values or from a connection string
 * "<protocol>://<user>:<password>@<host>", optionally followed by ';'-separated options. Options
 * are checked before the main part is parsed, and "validate_cert" is the only one accepted; it is
 * not stored. The setters reject null and the characters that would break the connection-string
 * format.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace TeldeLor.Api
{
    public class TcpConnectionInfo : ConnectionInfoBase
    {
        private const string ValidateCertOption = "validate_cert";
        private const string NoValidateCertOption = "novalidate_cert";
        private const string XccspPath = "/xccsp";
        private string _password;
        private string _user;
        private Uri _host;

        public string Password
        {
            get { return _password; }
            protected set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                // An '@' would end the password in the connection-string pattern, which takes the
                // password up to the first '@'.
                if (value.Contains("@"))
                {
                    throw new ArgumentException("password may not contain '@'");
                }
                _password = value;
            }
        }

        public string User
        {
            get { return _user; }
            protected set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                // A ':' separates the user from the password in the connection string.
                if (value.Contains(":"))
                {
                    throw new ArgumentException("user may not contain ':'");
                }
                _user = value;
            }
        }

        public Uri Host
        {
            get { return _host; }
            protected set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                _host = new Uri(value, XccspPath);
            }
        }

        private static readonly Regex ConnectionStringRegex =
            new Regex(@"^(?i)(?<Protocol>https?)://(?<User>[^:]+):(?<Password>[^@]+)@(?<Url>.+)$",
                      RegexOptions.Compiled);

        public TcpConnectionInfo(Uri host, string user, string password)
        {
            Host = host;
            Password = password;
            User = user;
        }

        public TcpConnectionInfo(string host, string user, string password)
        {
            Host = new Uri(host);
            Password = password;
            User = user;
        }

        // <protocol>://<user>:<password>@<host>
        public TcpConnectionInfo(string connectionString)
        {
            if (connectionString == null)
            {
                throw new ArgumentNullException("connectionString");
            }

            string[] parts = connectionString.Split(';');
            ProcessOptions(parts);

            // Only the part before the first ';' is matched, so options stay out of Url.
            Match m = ConnectionStringRegex.Match(parts[0]);
            if (!m.Success)
            {
                throw new ArgumentException("invalid format", "connectionString");
            }
            string protocol = m.Groups["Protocol"].Value;
            User = m.Groups["User"].Value;
            Password = m.Groups["Password"].Value;
            // The user and password are removed from the address before the Uri is built.
            string host = protocol + "://" + m.Groups["Url"].Value;
            try
            {
                Host = new Uri(host);
            }
            catch (UriFormatException ex)
            {
                // A malformed address is reported as an ArgumentException that names
                // connectionString.
                throw new ArgumentException(ex.Message, "connectionString");
            }
        }

        private static void ProcessOptions(IList<string> parts)
        {
            if (parts.Count <= 1)
            {
                return;
            }
            for (int i = 1; i < parts.Count; i++)
            {
                // Each option is trimmed and compared ignoring case. An empty part, e.g. from a
                // trailing ';', counts as unknown and throws.
                string s = parts[i].Trim();
                if (string.Compare(NoValidateCertOption, s, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    throw new ArgumentException("option " + NoValidateCertOption + " not supported");
                }

                if (string.Compare(ValidateCertOption, s, StringComparison.InvariantCultureIgnoreCase) != 0)
                {
                    throw new ArgumentException("unknown option " + parts[i]);
                }
            }
        }

        public override string ToString()
        {
            // The password is left out of this text.
            return string.Format("Host: {0}, User: {1}", Host, User);
        }
    }
}
