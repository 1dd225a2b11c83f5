// Test fixture: runs the replacement of the Business Central MelmetixService SOAP codeunit (stubs/BcService)
// on loopback, once per test run; it stops when the test process exits (the server also watches the test
// process, for runs that end without an exit event).
using System;

namespace MELMETIX.Tests
{
    public sealed class BcServer
    {
        public const string User = "BCUSER";
        public const string Key = "bc-test-key-1";
        public const string Tenant = "default";
        public const string Company = "CRONUS USA, Inc.";

        private static readonly Lazy<BcServer> instance = new Lazy<BcServer>(() => new BcServer());

        public static BcServer Instance => instance.Value;

        public int Port { get; }

        public string AosUri => $"http://127.0.0.1:{Port}/BC";

        private BcServer()
        {
            Port = LoopbackServer.FreePort();
            new LoopbackServer("BcService", $"--port {Port} --user {User} --key {Key}").WaitUntilListening(Port);
        }
    }
}
