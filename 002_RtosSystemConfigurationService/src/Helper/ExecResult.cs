namespace RtosSystemConfigurationService.Helper
{
    /// <summary>
    /// Represents the execution result states.
    /// </summary>
    public enum ExecResult
    {
        /// <summary>
        /// Numeric values are explicit so they stay stable wherever the state is stored or
        /// compared.
        /// </summary>
        Ok = 0,
        Failed = 1,
        RebootReq = 2
    }
}
