#!/usr/bin/env bash
# Starts the loopback replacements (BC web service, FO data service and sign-in) and runs the example
# host with the given arguments, e.g.:  bash example/run.sh flow bc   |   bash example/run.sh connection fo
set -euo pipefail
cd "$(dirname "$0")/.."
export customTrustedHost=localhost MONO_IOMAP=all
bash stubs/make-cert.sh
dotnet build MELMETIX.slnx -v q -nologo >/dev/null
dotnet stubs/BcService/bin/Debug/net10.0/BcService.dll --port 7048 --user example-user --key example-key --parent-pid $$ > /tmp/bcservice.log 2>&1 &
dotnet stubs/FoService/bin/Debug/net10.0/FoService.dll --port 8443 --signin-port 443 --app-id example-app --secret example-secret \
    --cert stubs/certs/localhost.pfx --parent-pid $$ > /tmp/foservice.log 2>&1 &
trap 'kill $(jobs -p) 2>/dev/null || true' EXIT
for port in 7048 8443 443; do
    until (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; do sleep 0.2; done
done
mono example/bin/Debug/net48/MELMETIX.ExampleHost.exe "$@"
