/*
 * Base for providers that call the GARDATIA data manager SOAP service on the AOS; concrete
 * subclasses supply RequestData. Every service call here goes through
 * ExecuteRetryableByTimeoutAxServiceOperation, which can wrap ExecuteAxServiceOperation in a retry
 * loop. Each attempt acquires a fresh Azure AD token and builds a new client and channel. It
 * attaches the token as the Authorization header for that one call, then closes or aborts the
 * channel. The settings are only read, while the TimeOuts property can be overwritten during a
 * call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using MELMETIX.ADONET.Core.Helpers.Retrier;
using MELMETIX.ADONET.Core.Models.SqlParser;
using MELMETIX.AX7.Core.Helpers;
using MELMETIX.AX7.Core.Readers;
using MELMETIX.AX7.GARDATIADataManagerService;

namespace MELMETIX.AX7.Core.Services
{
    public abstract class BaseAx7DataServiceProvider : IAx7DataServiceProvider
    {
        protected readonly AX7Settings _ax7Settings;
        private const string GardatiaDataManagerServiceName = "GARDATIADataManagerService";
        /// <summary>
        /// Defaults to 30 minutes. It is applied to the binding only when timeouts are enabled, and
        /// is overwritten on each call where TimeoutInMinutes is positive.
        /// </summary>
        public TimeSpan TimeOuts { get; set; }

        protected BaseAx7DataServiceProvider(AX7Settings ax7Settings)
        {
            _ax7Settings = ax7Settings;

            TimeOuts = new TimeSpan(0, 30, 0);
        }

        public abstract Ax7DataServiceResponse RequestData(SelectClause selectClause, AX7Settings settings);

        /// <summary>
        /// Empty hook that subclasses can override to adjust retrieved rows against the full data
        /// set and query.
        /// </summary>
        public virtual void PostProcessRequestedData(Ax7Data fullDataSet, List<object[]> retrievedDataSet,
            SelectClause requestQuery)
        {
        }

        /// <summary>
        /// Company and partition key from the settings form the call context, and the service's
        /// result string is returned unparsed.
        /// </summary>
        public virtual string RequestTablesData(SelectClause selectClause)
        {
            return ExecuteRetryableByTimeoutAxServiceOperation(service => service.getTables(new getTables
                {
                    callContext = new CallContext
                    {
                        Company = _ax7Settings.Company,
                        PartitionKey = _ax7Settings.PartitionKey
                    }
                })
                .result);
        }

        /// <summary>
        /// Same call context as RequestTablesData plus the table name; the raw result string is
        /// left for the caller to parse.
        /// </summary>
        public virtual string RequestColumnData(string tableName)
        {
            return ExecuteRetryableByTimeoutAxServiceOperation(service => service.getTableColumns(new getTableColumns
                {
                    callContext = new CallContext
                    {
                        Company = _ax7Settings.Company,
                        PartitionKey = _ax7Settings.PartitionKey
                    },
                    tableName = tableName
                })
                .result);
        }

        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        [SuppressMessage("ReSharper", "PossibleInvalidCastException")]
        [SuppressMessage("ReSharper", "RedundantCatchClause")]
        protected T ExecuteRetryableByTimeoutAxServiceOperation<T>(
            Func<GARDATIADataManagerService.GARDATIADataManagerService, T> operation)
        {
            // With retries off, a failure propagates on the first attempt.
            if (_ax7Settings.EnableRetryStrategy)
            {
                // A zero or negative MaxRetryNumber falls back to 10 tries.
                int maxRetryNumber = 10;
                if (_ax7Settings.MaxRetryNumber > 0)
                    maxRetryNumber = _ax7Settings.MaxRetryNumber;

                int tryNumber = 0;
                // Any exception triggers a retry, and the exponential backoff is given 1 s and 5
                // s. The call blocks on .Result, so a final failure surfaces wrapped in an
                // AggregateException.
                var result = new RetryableCall<T>().RetryIfException(ex => ex != null)
                    .WithBackoff(BackoffStrategies.Exponential(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(5)))
                    .WithMaxNumberOfTries(maxRetryNumber)
                    .ExecuteAsync(async () =>
                    {
                        // tryNumber is captured by the lambda, so it counts attempts across
                        // retries within this one call.
                        Console.WriteLine(
                            $"Retry strategy enabled, current try number: #{++tryNumber} at {DateTime.Now}");
                        return ExecuteAxServiceOperation<T>(operation);
                    }).Result;

                return result;
            }

            return ExecuteAxServiceOperation<T>(operation);
        }

        [SuppressMessage("ReSharper", "AccessToDisposedClosure")]
        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        [SuppressMessage("ReSharper", "PossibleInvalidCastException")]
        [SuppressMessage("ReSharper", "RedundantCatchClause")]
        protected T ExecuteAxServiceOperation<T>(Func<GARDATIADataManagerService.GARDATIADataManagerService, T> operation)
        {
            // Reapplied process-wide on every call, before the token request and the service call.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            var aosUriString = _ax7Settings.AosUriString;
            // A new client-credential token is requested on every attempt, so retries also repeat
            // authentication.
            var aadTokenAsAuthenticationHeader = OAuthHelper.GetAuthenticationHeader(
                _ax7Settings.ActiveDirectoryTenant,
                _ax7Settings.ActiveDirectoryResource,
                _ax7Settings.ActiveDirectoryClientAppId,
                _ax7Settings.ActiveDirectoryClientAppSecret);
            var soapEndpointUri = new EndpointAddress(SoapHelper.GetSoapServiceUriString(GardatiaDataManagerServiceName,
                aosUriString));
            var soapBinding = SoapHelper.GetBinding();
            // Without EnableTimeouts the binding keeps the very long defaults from
            // SoapHelper.GetBinding.
            if (_ax7Settings.EnableTimeouts)
            {
                if (_ax7Settings.TimeoutInMinutes > 0)
                {
                    TimeOuts = new TimeSpan(0, _ax7Settings.TimeoutInMinutes, 0);
                }

                soapBinding.CloseTimeout = TimeOuts;
                soapBinding.OpenTimeout = TimeOuts;
                soapBinding.ReceiveTimeout = TimeOuts;
                soapBinding.SendTimeout = TimeOuts;
            }

            // A new client is created per call, and its channel is released below on every path.
            var serviceClient = new GARDATIADataManagerServiceClient(soapBinding, soapEndpointUri);

            var abortChannel = false;
            IClientChannel clientChannel = null;
            try
            {
                clientChannel = serviceClient.InnerChannel;
                // The scope makes OperationContext.Current refer to this channel, so the header
                // property set below applies only to the call made inside it.
                using (new OperationContextScope(clientChannel))
                {
                    //Assign the Authorization Token using an HttpRequestMessageProperty object
                    var requestProperty = new HttpRequestMessageProperty();
                    requestProperty.Headers["Authorization"] = aadTokenAsAuthenticationHeader;
                    OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = requestProperty;

                    // The cast works because the client's inner channel also implements the
                    // service contract.
                    return operation((GARDATIADataManagerService.GARDATIADataManagerService) clientChannel);
                }
            }
            catch
            {
                // A faulted channel can only be aborted, and a channel that is still open is
                // closed. abortChannel then tells the finally block the channel is already handled
                // before the exception is rethrown.
                if (clientChannel != null && clientChannel.State == CommunicationState.Faulted)
                {
                    clientChannel.Abort();
                    abortChannel = true;
                }
                else if (clientChannel != null && clientChannel.State != CommunicationState.Closed)
                {
                    clientChannel.Close();
                    abortChannel = true;
                }

                throw;
            }
            finally
            {
                // On success the channel is closed, falling back to Abort if Close throws, so a
                // close failure does not replace the returned result.
                if (!abortChannel && clientChannel != null)
                {
                    try
                    {
                        if (clientChannel.State != CommunicationState.Faulted)
                            clientChannel.Close();
                    }
                    catch (Exception)
                    {
                        clientChannel.Abort();
                    }
                }
            }
        }
    }
}
