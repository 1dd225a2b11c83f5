namespace MELMETIX.ADONET.Shared.Telemetry
{
    /// <summary>
    /// The product a report comes from.
    /// </summary>
    public enum DataServiceType
    {
        AX7,
        D365BC
    }
}
