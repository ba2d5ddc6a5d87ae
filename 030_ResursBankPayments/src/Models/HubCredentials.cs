using System;

namespace ResursBankPayments.Models
{
    /// <summary>
    /// All three values are required and fixed after construction; they become the base address and
    /// Basic authorization of each request.
    /// </summary>
    public class HubCredentials
    {
        /// <summary>
        /// Used for accessing the module because it doesnt have any access rights since it's running on a port
        /// </summary>
        /// <param name="baseUrl"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        public HubCredentials(string baseUrl, string username, string password)
        {
            if (string.IsNullOrEmpty(baseUrl))
            {
                throw new ArgumentException("'baseUrl' cannot be null or empty.", nameof(baseUrl));
            }

            if (string.IsNullOrEmpty(username))
            {
                throw new ArgumentException("'username' cannot be null or empty.", nameof(username));
            }

            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentException("'password' cannot be null or empty.", nameof(password));
            }

            BaseUrl = baseUrl;
            Username = username;
            Password = password;
        }

        public string BaseUrl { get; }
        public string Username { get; }
        public string Password { get; }
    }
}
