namespace ralveRex.Lib.Std.RestApiClient
{
	/// <summary>
	/// None is zero, so an unset field means no authentication.
	/// </summary>
	public enum AuthenticationType
	{
		None, Basic, Token,
		// Names client modules use for the same user-and-password sign-in to the central service.
		BasicHttp = Basic, BasicAuthentication = Basic, BASIC = Basic, CUSTOM = Basic, ApiKey = Basic, BearerToken = Basic
	}
}
