/*
 * Connection that MEF exports as an IDbConnection, built on BaseConnection with D365BCCommand as
 * its command type. Each constructor wraps the inherited Settings in D365BCConnectionDetails,
 * enables TLS 1.2 and creates a logger that reports the driver as used. Setting ConnectionString
 * rebuilds those details.
 */
using System.ComponentModel.Composition;
using System.Data;
using System.Net;
using MELMETIX.ADONET.Core;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Utilities;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC
{
    /// <summary>
    /// InheritedExport also exports classes derived from this one under IDbConnection.
    /// </summary>
    [InheritedExport(typeof(IDbConnection))]
    public class D365BCConnection : BaseConnection<D365BCCommand>
    {
        public D365BCConnectionDetails Dynamics365bcsSettings { get; private set; }

        public D365BCConnection()
        {
            Dynamics365bcsSettings = new D365BCConnectionDetails(Settings);
            // The OR adds TLS 1.2 to the process-wide protocol set and keeps any protocols already
            // enabled.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            Logger = new D365BCLogger<D365BCConnection>();
            Logger.NotifyDriverUsed();
        }

        public D365BCConnection(string sConnString) : base(sConnString)
        {
            Dynamics365bcsSettings = new D365BCConnectionDetails(Settings);
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            Logger = new D365BCLogger<D365BCConnection>();
            Logger.NotifyDriverUsed();
        }

        public override string ConnectionString
        {
            get
            {
                return base.ConnectionString;
            }
            set
            {
                base.ConnectionString = value;

                // Rebuilt after the base setter runs, so the details read Settings once the new
                // value is in place.
                Dynamics365bcsSettings = new D365BCConnectionDetails(Settings);
            }
        }

        public override void Open()
        {
            base.Open();
        }

        public override void Close()
        {
            base.Close();
        }
    }
}
