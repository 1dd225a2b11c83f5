/*
 * Base for providers that call the SOAP service. The constructor creates and initialises a
 * D365BCServiceWrapper, which Dispose closes. Subclasses implement RequestData, and every service
 * call in this class goes through ExecuteRetryableByTimeoutAxServiceOperation. That method retries
 * ExecuteAxServiceOperation on timeouts. Each attempt builds a fresh client for the company's
 * code-unit endpoint, attaches a Basic authorization header, runs the caller's delegate on the
 * channel, and then closes or aborts the channel. PostProcessRequestedData marks a full page as
 * not being the last one and logs progress.
 */
using System;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using MELMETIX.ADONET.Core.Helpers.Retrier;
using MELMETIX.ADONET.Core.Interfaces;
using MELMETIX.ADONET.Core.Models.SqlParser;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Constants;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Helpers;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Processors;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.D365BCDataManagerService;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Services
{
    public abstract class BaseD365BCDataServiceProvider : ID365BCDataServiceProvider, IDisposable
    {
        private static readonly IUniversalSqlProcessor<ServiceQuery> preprocessor = new ServiceUniversalSqlProcessor();

        protected readonly D365BCConnectionDetails Settings;
        protected readonly D365BCServiceWrapper Service;

        protected BaseD365BCDataServiceProvider(D365BCConnectionDetails settings)
        {
            Settings = settings;
            Service = new D365BCServiceWrapper(settings);
            // The wrapper's client is initialised right away, so constructing a provider already
            // sets up its service client.
            Service.InitServiceClient();
        }

        public abstract D365BCResultData RequestData(SelectClause selectClause, D365BCConnectionDetails settings);

        public virtual void PostProcessRequestedData(D365BCResultData d365BCResultData, SelectClause requestQuery)
        {
            // A null Limit or null query leaves limit null, and the lifted comparison "limit >= 1"
            // is then false, so Last is not changed.
            var limit = requestQuery?.Limit?.Limit;
            if (limit >= 1 && d365BCResultData != null && d365BCResultData.Values != null)
            {
                // A page that is not flagged as last and holds at least limit rows gets Last set
                // to "yes". For example, with limit 100, IsLastPage false and 100 values, Last
                // becomes "yes". With 40 values, Last keeps its value.
                d365BCResultData.Last =
                    !d365BCResultData.IsLastPage && d365BCResultData.Values.Count >= limit ? "yes" : d365BCResultData.Last;
            }

            // The logging needs a non-null requestQuery with at least one FROM table and a
            // non-null d365BCResultData.
            Console.WriteLine($"Current batch for [{requestQuery.From.Tables[0].TableName}] - " +
                              $"records retrieved : {d365BCResultData.Values?.Count}");

            Console.WriteLine($"Current batch for [{requestQuery.From.Tables[0].TableName}] - {DateTime.Now}");                       

            Console.WriteLine();
        }

        public virtual string RequestTablesData(SelectClause selectClause)
        {
            // The selectClause argument is not used: the Tables call takes no parameters and
            // returns the raw return_value string.
            return ExecuteRetryableByTimeoutAxServiceOperation(service => service.Tables(new D365BCDataManagerService.Tables()).return_value);
        }

        public virtual string RequestColumnData(string tableName)
        {
            return ExecuteRetryableByTimeoutAxServiceOperation(service => service.Columns(new Columns(tableName)).return_value);
        }

        protected T ExecuteRetryableByTimeoutAxServiceOperation<T>(Func<MelmetixService_Port, T> operation)
        {
            // Only a TimeoutException triggers a retry, up to 10 tries in all, with exponential
            // backoff set from 1 and 5 seconds. Any other exception ends the call at once.
            const int maxTry = 10;
            var tryNumber = 0;

            var retryable = new RetryableCall<T>()
                .RetryIfException(ex => ex is TimeoutException)
                .WithBackoff(BackoffStrategies.Exponential(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(5)))
                .WithMaxNumberOfTries(maxTry);

            // The lambda has no await, so each attempt runs synchronously. .Result blocks the
            // caller, and a failure comes out wrapped in an AggregateException. tryNumber is
            // captured by the closure, so it counts attempts across retries.
            return retryable.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Retry strategy enabled, current try number: #{++tryNumber} at {DateTime.Now}");
                return ExecuteAxServiceOperation(operation);
            }).Result;
        }

        protected T ExecuteAxServiceOperation<T>(Func<MelmetixService_Port, T> operation)
        {
            // Sets TLS 1.2 process-wide through ServicePointManager on every call, which affects
            // all connections in the process.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            var baseUri = Settings.BaseUri;
            // The header is built from the settings on every attempt, so changes to Username or
            // Password take effect on the next call.
            var adAuthorizationHeaderValue = OAuthHelper.GetBasicAuthenticationHeader(Settings.Username, Settings.Password);
            var melmetixCodeUnitUri = SoapHelper.GetSoapServiceUriString(baseUri, Settings.Company, D365BCConstants.MelmetixCodeUnitServicePath);

            var endpoint = new EndpointAddress(melmetixCodeUnitUri);

            // A new client is built for each attempt, so a channel that faulted on one try is
            // never reused.
            var client = new MelmetixService_PortClient(SoapHelper.GetBinding(melmetixCodeUnitUri), endpoint);

            var success = false;
            IClientChannel proxy = null;
            try
            {
                proxy = client.InnerChannel;
                // Inside the scope, OperationContext.Current belongs to this channel. The
                // Authorization header attached below is therefore sent with the call the delegate
                // makes.
                using (var scope = new OperationContextScope(proxy))
                {
                    var requestMessage = new HttpRequestMessageProperty();                    
                    requestMessage.Headers["Authorization"] = adAuthorizationHeaderValue;
                    OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = requestMessage;

                    // Returning inside the using block disposes the scope first; the finally block
                    // then closes the channel.
                    return operation((MelmetixService_Port) proxy);
                }
            } 
            catch (Exception)
            {
                // On failure, a faulted channel is aborted and one that is not closed yet is
                // closed. Setting success keeps the finally block from handling the channel a
                // second time, and throw rethrows the original exception with its stack.
                if (proxy != null && proxy.State == CommunicationState.Faulted)
                {
                    proxy.Abort();
                    success = true;
                }
                else if (proxy != null && proxy.State != CommunicationState.Closed)
                {
                    proxy.Close();
                    success = true;
                }

                throw;
            }
            finally
            {
                // On the normal path success stays false, so the channel is closed here. If Close
                // throws, Abort releases the channel instead.
                if (!success && proxy != null)
                {
                    try
                    {
                        if (proxy.State != CommunicationState.Faulted)
                        {
                            proxy.Close();
                        }
                    }
                    catch (Exception)
                    {                        
                        proxy.Abort();
                    }
                }
            }
        }

        public void Dispose()
        {
            // Closes only the wrapper. The per-call clients are closed inside
            // ExecuteAxServiceOperation.
            Service.Close();
        }
    }
}
