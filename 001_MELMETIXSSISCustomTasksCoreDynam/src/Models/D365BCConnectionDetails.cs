/*
 * Holds the settings for connecting to the service. They are read from a string dictionary under
 * fixed keys and written back as a "key=value;" connection string with the same seven keys.
 * BatchSize and BaseUri are derived from the stored strings on each read. Equals, GetHashCode, ==
 * and != compare the settings as values, so two separately built objects with the same settings
 * compare equal.
 */
using System;
using System.Collections.Generic;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Tools;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models
{
    public class D365BCConnectionDetails
    {
        private Dictionary<string, string> _innerSettings;

        /// <summary>
        /// Passes null as the settings dictionary, leaving each property to whatever
        /// GetValueOrDefault yields for it.
        /// </summary>
        public D365BCConnectionDetails() : this(null)
        {
        }

        /// <summary>
        /// Each property takes the value stored under its own name as key. The dictionary is kept
        /// but is not read again in this class.
        /// </summary>
        public D365BCConnectionDetails(Dictionary<string, string> innerSettings)
        {
            _innerSettings = innerSettings;

            Company = _innerSettings.GetValueOrDefault("Company");
            AosUri = _innerSettings.GetValueOrDefault("AosUri");
            Username = _innerSettings.GetValueOrDefault("Username");
            Password = _innerSettings.GetValueOrDefault("Password");
            Tenant = _innerSettings.GetValueOrDefault("Tenant");
            RecIdBatchSize = _innerSettings.GetValueOrDefault("RecIdBatchSize");
            MELMETIXServer = _innerSettings.GetValueOrDefault("MELMETIXServer");
        }
        /// <summary>
        /// Returns -1 when RecIdBatchSize is blank or not an integer. For example, "500" gives 500
        /// and "abc" gives -1.
        /// </summary>
        public int BatchSize
        {
            get
            {
                var recIdStr = RecIdBatchSize;
                if (string.IsNullOrWhiteSpace(recIdStr))
                {
                    return -1;
                }

                if (!int.TryParse(recIdStr, out int batch))
                {
                    return -1;
                }

                return batch;
            }
        }
        public string RecIdBatchSize { get; set; }
        public string Company { get; set; }
        public string AosUri { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Tenant { get; set; }
        public string MELMETIXServer { get; set; }

        /// <summary>
        /// Appends the tenant as a path segment only when one is set. For example, AosUri "X" with
        /// Tenant "T" gives "X/T", and with no tenant it gives just "X".
        /// </summary>
        public string BaseUri
        {
            get
            {
                return AosUri + (!string.IsNullOrEmpty(Tenant) ? "/" + Tenant : "");
            }
        }

        /// <summary>
        /// AosUri is compared only through BaseUri. Comparison is ordinal, and two nulls count as
        /// equal.
        /// </summary>
        protected bool Equals(D365BCConnectionDetails other)
        {
            return string.Equals(Company, other.Company)
                && string.Equals(Username, other.Username)
                && string.Equals(Password, other.Password)
                && string.Equals(BaseUri, other.BaseUri)
                && string.Equals(Tenant, other.Tenant)
                && string.Equals(RecIdBatchSize, other.RecIdBatchSize)
                && string.Equals(MELMETIXServer, other.MELMETIXServer);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact type check means a subclass instance never equals a base instance, even
            // with the same settings.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return Equals((D365BCConnectionDetails)obj);
        }

        public override int GetHashCode()
        {
            // Folds each string's hash in turn by multiplying by 397 and XOR-ing. Null strings
            // count as 0, and overflow wraps instead of throwing.
            unchecked
            {
                return (((((((Company != null ? Company.GetHashCode() : 0) * 397 ^ (AosUri != null ? AosUri.GetHashCode() : 0)) * 397 ^ (Username != null ? Username.GetHashCode() : 0)) * 397 ^ (Password != null ? Password.GetHashCode() : 0)) * 397 ^ (BaseUri != null ? BaseUri.GetHashCode() : 0)) * 397 ^ (Tenant != null ? Tenant.GetHashCode() : 0)) * 397 ^ (RecIdBatchSize != null ? RecIdBatchSize.GetHashCode() : 0)) * 397 ^ (MELMETIXServer != null ? MELMETIXServer.GetHashCode() : 0);
            }
        }

        /// <summary>
        /// object.Equals checks references and nulls before calling the override, so two nulls are
        /// equal and null never equals an instance.
        /// </summary>
        public static bool operator ==(D365BCConnectionDetails left, D365BCConnectionDetails right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(D365BCConnectionDetails left, D365BCConnectionDetails right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// Writes all seven keys in the constructor's order, including empty ones. For example,
        /// Company "C" with every other property null gives
        /// "Company=C;AosUri=;Username=;Password=;Tenant=;RecIdBatchSize=;MELMETIXServer=;". Null
        /// details give an empty string.
        /// </summary>
        public static string BuildConnectionString(D365BCConnectionDetails connectionDetails)
        {
            string connectionString = string.Empty;

            if (connectionDetails == null)
            {
                return connectionString;
            }

            connectionString += TryAddConnectionStringParameter(connectionDetails.Company, "Company");
            connectionString += TryAddConnectionStringParameter(connectionDetails.AosUri, "AosUri");
            connectionString += TryAddConnectionStringParameter(connectionDetails.Username, "Username");
            connectionString += TryAddConnectionStringParameter(connectionDetails.Password, "Password");
            connectionString += TryAddConnectionStringParameter(connectionDetails.Tenant, "Tenant");
            connectionString += TryAddConnectionStringParameter(connectionDetails.RecIdBatchSize, "RecIdBatchSize");
            connectionString += TryAddConnectionStringParameter(connectionDetails.MELMETIXServer, "MELMETIXServer");
            return connectionString;
        }

        /// <summary>
        /// Every key passed above is non-empty, so each call yields one pair. The value is written
        /// through string formatting, so null becomes empty text.
        /// </summary>
        private static string TryAddConnectionStringParameter(object connectionParameterValue, string connectionParameterKey)
        {
            if (string.IsNullOrEmpty(connectionParameterKey))
            {
                return string.Empty;
            }

            return $"{connectionParameterKey}={connectionParameterValue};";
        }
    }
}
