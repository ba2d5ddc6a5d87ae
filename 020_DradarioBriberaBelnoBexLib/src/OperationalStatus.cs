namespace Dradario.Bribera.BelnoBexLib
{
	using log4net;
	using DataMapper;
	using DataModel;

	/// <summary>
	/// Operational status for the Bribera.
	/// </summary>
	public enum OperationalStatus
	{
		/// <summary>
		/// The order of values matters if the status is stored or compared as an integer.
		/// </summary>
		Error,
		Disconnected,
		Connected,
		LoggedIn,
		Ready,
		Busy,
		SendingData
	}
}
