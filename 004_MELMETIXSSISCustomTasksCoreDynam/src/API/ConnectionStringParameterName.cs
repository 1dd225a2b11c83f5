/*
 * Keys that D365ConnectionStringBuilder writes in front of each value in the connection string.
 * The driver receives the string values, not the field names, so AdResource is written as
 * ActiveDirectoryResource.
 */
namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.API
{
    public class ConnectionStringParameterName
    {
        public const string Company = "Company";

        public const string AosUri = "AosUri";

        public const string AdResource = "ActiveDirectoryResource";

        public const string AdTenant = "ActiveDirectoryTenant";

        public const string AdClientAppId = "ActiveDirectoryClientAppId";

        public const string AdClientAppSecret = "ActiveDirectoryClientAppSecret";

        public const string AntServer = "Antserver";

        public const string RecIdBatchSize = "Recidbatchsize";
    }
}
