/*
 * Holds the credentials and chosen scheme that RestApiClient.SetAuthentication turns into an
 * Authorization header; new instances default to no authentication.
 */
namespace ralveRex.Lib.Std.RestApiClient
{
    public class ClientAuthentication
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string Token { get; set; }
        public AuthenticationType AuthenticationType { get; set; }

        public ClientAuthentication()
        {
            AuthenticationType = AuthenticationType.None;
        }
    }
}
