#!/usr/bin/env bash
# Builds everything and runs the tests under Mono and Xvfb (the README's test command).
set -euo pipefail
cd "$(dirname "$0")/.."
export customTrustedHost=localhost MONO_IOMAP=all
# the localhost certificate the loopback HTTPS replacements use, made and trusted if missing
bash stubs/make-cert.sh
xvfb-run -a dotnet test MELMETIX.slnx
# the example host's data flows run with no display, as SSIS runs them
env -u DISPLAY bash example/run.sh flow bc >/dev/null
env -u DISPLAY bash example/run.sh flow fo >/dev/null
