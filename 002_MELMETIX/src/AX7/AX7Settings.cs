/*
 * Copies the given pairs into its own case-insensitive dictionary, then reads every property from
 * it once in the constructor, so an instance never changes afterwards. With never alters an
 * instance; it builds a new one from merged pairs. AX7Command uses this to lay per-command options
 * over the connection's settings.
 */
using System;
using System.Collections.Generic;

namespace MELMETIX.AX7
{
    /// <summary>
    /// Settings read from key/value pairs, keys in any case: each key is the name of the property it
    /// sets, except AosUri for AosUriString. Missing or unreadable numbers and flags read as 0 and
    /// false.
    /// </summary>
    public class AX7Settings
    {
        private readonly Dictionary<string, string> _values;

        public AX7Settings(IDictionary<string, string> values)
        {
            // A private copy, so later changes to the caller's dictionary do not reach these
            // settings; if two keys differ only in case, the later one in enumeration order wins.
            _values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (values != null)
            {
                foreach (var pair in values)
                {
                    _values[pair.Key] = pair.Value;
                }
            }

            // Text settings stay null when their key is missing; no defaults are filled in.
            Company = GetValue(nameof(Company));
            PartitionKey = GetValue(nameof(PartitionKey));
            // This key differs from the property name, so a pair keyed "AosUriString" is ignored.
            AosUriString = GetValue("AosUri");
            ActiveDirectoryTenant = GetValue(nameof(ActiveDirectoryTenant));
            ActiveDirectoryResource = GetValue(nameof(ActiveDirectoryResource));
            ActiveDirectoryClientAppId = GetValue(nameof(ActiveDirectoryClientAppId));
            ActiveDirectoryClientAppSecret = GetValue(nameof(ActiveDirectoryClientAppSecret));
            // bool.TryParse accepts "true" or "False" in any case but not "1" or "yes"; those,
            // like a missing key, give false.
            bool.TryParse(GetValue(nameof(EnableRetryStrategy)), out var enableRetryStrategy);
            EnableRetryStrategy = enableRetryStrategy;
            // "5" gives 5; "", "abc", a missing key or a number beyond the int range all give 0.
            int.TryParse(GetValue(nameof(MaxRetryNumber)), out var maxRetryNumber);
            MaxRetryNumber = maxRetryNumber;
            bool.TryParse(GetValue(nameof(EnableTimeouts)), out var enableTimeouts);
            EnableTimeouts = enableTimeouts;
            int.TryParse(GetValue(nameof(TimeoutInMinutes)), out var timeoutInMinutes);
            TimeoutInMinutes = timeoutInMinutes;
            // 0, including missing or unreadable text, makes Ax7DataServiceProviderFactory choose
            // the single-call provider.
            int.TryParse(GetValue(nameof(RecIdBatchSize)), out var recIdBatchSize);
            RecIdBatchSize = recIdBatchSize;
            // Valid-time values stay raw text; nothing here checks their format or whether they
            // fit the query type.
            ValidTimeStateQueryType = GetValue(nameof(ValidTimeStateQueryType));
            ValidTimeStateAsOfDate = GetValue(nameof(ValidTimeStateAsOfDate));
            ValidTimeStateAsOfDateTime = GetValue(nameof(ValidTimeStateAsOfDateTime));
            ValidTimeStateDateRangeFrom = GetValue(nameof(ValidTimeStateDateRangeFrom));
            ValidTimeStateDateTimeRangeFrom = GetValue(nameof(ValidTimeStateDateTimeRangeFrom));
            ValidTimeStateDateRangeTo = GetValue(nameof(ValidTimeStateDateRangeTo));
            ValidTimeStateDateTimeRangeTo = GetValue(nameof(ValidTimeStateDateTimeRangeTo));
        }

        public string Company { get; }
        public string PartitionKey { get; }
        public string AosUriString { get; }
        public string ActiveDirectoryTenant { get; }
        public string ActiveDirectoryResource { get; }
        public string ActiveDirectoryClientAppId { get; }
        public string ActiveDirectoryClientAppSecret { get; }
        public bool EnableRetryStrategy { get; }
        public int MaxRetryNumber { get; }
        public bool EnableTimeouts { get; }
        public int TimeoutInMinutes { get; }
        public int RecIdBatchSize { get; }
        public string ValidTimeStateQueryType { get; }
        public string ValidTimeStateAsOfDate { get; }
        public string ValidTimeStateAsOfDateTime { get; }
        public string ValidTimeStateDateRangeFrom { get; }
        public string ValidTimeStateDateTimeRangeFrom { get; }
        public string ValidTimeStateDateRangeTo { get; }
        public string ValidTimeStateDateTimeRangeTo { get; }

        /// <summary>
        /// A copy of these settings with the given pairs added or replacing their keys.
        /// </summary>
        public AX7Settings With(IDictionary<string, string> values)
        {
            // Keeps the case-insensitive comparer so an override such as "recidbatchsize" replaces
            // "RecIdBatchSize" instead of sitting beside it.
            var merged = new Dictionary<string, string>(_values, StringComparer.OrdinalIgnoreCase);
            foreach (var pair in values)
            {
                merged[pair.Key] = pair.Value;
            }
            // Running the constructor again re-parses the merged pairs, so typed values follow the
            // overrides: options "RecIdBatchSize=500" give RecIdBatchSize 500.
            return new AX7Settings(merged);
        }

        private string GetValue(string key)
        {
            // A missing key gives null, which each TryParse above treats as a failed parse.
            return _values.TryGetValue(key, out var value) ? value : null;
        }
    }
}
