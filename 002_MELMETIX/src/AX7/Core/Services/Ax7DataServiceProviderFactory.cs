/*
 * RecIdBatchSize 0 or below, including missing or unreadable text, selects Ax7DataServiceProvider;
 * any positive value selects Ax7SmartBatchDataServiceProvider.
 */
namespace MELMETIX.AX7.Core.Services
{
    public static class Ax7DataServiceProviderFactory
    {
        public static IAx7DataServiceProvider Create(AX7Settings settings)
        {
            return settings.RecIdBatchSize <= 0
                ? new Ax7DataServiceProvider(settings) as IAx7DataServiceProvider
                : new Ax7SmartBatchDataServiceProvider(settings);
        }
    }
}
