/*
 * Defines the key names of connection string parameters as string constants, so every caller uses
 * the same spelling for each key.
 */
namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.API
{
    public class ConnectionStringParameterName
    {
        public const string Company = "Company";
        public const string AosUri = "AosUri";
        public const string Username = "Username";
        public const string Password = "Password";
        public const string Tenant = "Tenant";
        public const string RecIdBatchSize = "RecIdBatchSize";
        public const string MELMETIXServer = "MELMETIXServer";
    }
}
