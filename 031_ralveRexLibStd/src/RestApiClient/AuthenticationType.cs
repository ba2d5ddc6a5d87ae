namespace ralveRex.Lib.Std.RestApiClient
{
	/// <summary>
	/// None is zero, so an unset field means no authentication.
	/// </summary>
	public enum AuthenticationType
	{
		None, Basic, Token
	}
}
