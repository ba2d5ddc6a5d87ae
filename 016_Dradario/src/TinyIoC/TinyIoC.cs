namespace TinyIoC
{
    #region Enums

    /// <summary>
    /// When trying to directly resolve unregistered types, indicate what action to perform
    /// </summary>
    internal enum UnregisteredResolutionActions
    {
        /// <summary>
        /// Attempt to resolve the type, even if it has not been registered.
        /// </summary>
        AttemptResolve,

        /// <summary>
        /// Fail resolution if type has not been registered.
        /// </summary>
        Fail,

        /// <summary>
        /// Treat the unregistered type resolution attempt as a generics only option
        /// </summary>
        GenericsOnly
    }

    /// <summary>
    /// Indicates what to do when trying to resolve a named instance and that name is not registered.
    /// </summary>
    internal enum NamedResolutionFailureActions
    {
        /// <summary>
        /// Attempt to resolve the unnamed registered type (or create if not possible).
        /// </summary>
        AttemptUnnamedResolution,

        /// <summary>
        /// Fail miserably
        /// </summary>
        Fail
    }

    /// <summary>
    /// Indicates what to do when you attempt to register an implementation more than once
    /// </summary>
    internal enum DuplicateImplementationActions
    {
        /// <summary>
        /// Replace the current registration with the new instance.
        /// </summary>
        RegisterSingle,

        /// <summary>
        /// Register the new implementation as an independent implementation.
        /// </summary>
        RegisterMultiple,

        /// <summary>
        /// Fail noisily with a RegistrationException
        /// </summary>
        Fail
    }
    #endregion
}
