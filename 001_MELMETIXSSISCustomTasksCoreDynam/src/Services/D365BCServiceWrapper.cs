using System.ServiceModel;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Constants;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Helpers;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.D365BCDataManagerService;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Services
{
    /// <summary>
    /// Holds a MelmetixService client for the connection's codeunit address, built the same way as
    /// the per-call clients of the providers.
    /// </summary>
    public class D365BCServiceWrapper
    {
        private readonly D365BCConnectionDetails _settings;
        private MelmetixService_PortClient _client;

        public D365BCServiceWrapper(D365BCConnectionDetails settings)
        {
            _settings = settings;
        }

        public void InitServiceClient()
        {
            var melmetixCodeUnitUri = SoapHelper.GetSoapServiceUriString(_settings.BaseUri, _settings.Company, D365BCConstants.MelmetixCodeUnitServicePath);
            _client = new MelmetixService_PortClient(SoapHelper.GetBinding(melmetixCodeUnitUri), new EndpointAddress(melmetixCodeUnitUri));
        }

        /// <summary>
        /// A faulted client can only be aborted; any other is closed.
        /// </summary>
        public void Close()
        {
            if (_client == null)
            {
                return;
            }

            if (_client.State == CommunicationState.Faulted)
            {
                _client.Abort();
            }
            else
            {
                _client.Close();
            }
        }
    }
}
