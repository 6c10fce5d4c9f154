namespace Shared.Infra
{
    /// <summary>
    /// Settings specific to a meter type.
    /// </summary>
    public static class MeterTypeSettings
    {
        /// <summary>
        /// The default address.
        /// </summary>
        public static string DefaultAddress;
    }
}
