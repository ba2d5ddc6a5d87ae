namespace TeldeLor.Api
{
    /// <summary>
    /// Creates connection information from a connection string.
    /// </summary>
    public interface IConnectionInfoFactory
    {
        /// <summary>
        /// Creates connection information from the specified connection string.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <returns>The created connection information.</returns>
        ConnectionInfoBase Create(string connectionString);
    }
}
