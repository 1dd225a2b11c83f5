// Test fixture: runs the replacement of the Business Central MelmetixService SOAP codeunit (stubs/BcService)
// on loopback, once per test run; it stops when the test process exits (the server also watches the test
// process, for runs that end without an exit event).
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MELMETIX.Tests
{
    public sealed class BcServer
    {
        public const string User = "BCUSER";
        public const string Key = "bc-test-key-1";
        public const string Tenant = "default";
        public const string Company = "CRONUS USA, Inc.";

        private static readonly Lazy<BcServer> instance = new Lazy<BcServer>(() => new BcServer());

        private readonly Process _process;
        private readonly StringBuilder _output = new StringBuilder();

        public static BcServer Instance => instance.Value;

        public int Port { get; }

        public string AosUri => $"http://127.0.0.1:{Port}/BC";

        private BcServer()
        {
            var dll = Path.Combine(FindRepositoryRoot(), "stubs", "BcService", "bin", "Debug", "net10.0", "BcService.dll");
            if (!File.Exists(dll))
            {
                throw new InvalidOperationException($"{dll} is missing: build stubs/BcService/BcService.csproj first.");
            }

            Port = FreePort();
            var startInfo = new ProcessStartInfo("dotnet", $"\"{dll}\" --port {Port} --user {User} --key {Key} --parent-pid {Process.GetCurrentProcess().Id}")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                CreateNoWindow = true
            };
            _process = Process.Start(startInfo);
            _process.OutputDataReceived += (s, e) => { lock (_output) _output.AppendLine(e.Data); };
            _process.ErrorDataReceived += (s, e) => { lock (_output) _output.AppendLine(e.Data); };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Stop();
            WaitUntilListening();
        }

        private void WaitUntilListening()
        {
            var deadline = DateTime.UtcNow.AddSeconds(30);
            while (DateTime.UtcNow < deadline && !_process.HasExited)
            {
                try
                {
                    using (var client = new TcpClient())
                    {
                        client.Connect(IPAddress.Loopback, Port);
                        return;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(200);
                }
            }

            Stop();
            lock (_output)
            {
                throw new InvalidOperationException($"The BC service replacement did not start on port {Port}:{Environment.NewLine}{_output}");
            }
        }

        private void Stop()
        {
            try
            {
                if (!_process.HasExited)
                {
                    _process.Kill();
                    _process.WaitForExit(5000);
                }
            }
            catch (InvalidOperationException)
            {
            }
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static string FindRepositoryRoot()
        {
            var directory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (directory != null && !File.Exists(Path.Combine(directory.FullName, "MELMETIX.slnx")))
            {
                directory = directory.Parent;
            }

            return directory?.FullName ?? throw new InvalidOperationException("MELMETIX.slnx not found above " + AppDomain.CurrentDomain.BaseDirectory);
        }
    }
}
