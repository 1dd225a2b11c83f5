#!/usr/bin/env bash
# Builds everything and runs the tests under Mono and Xvfb (the README's test command).
set -euo pipefail
cd "$(dirname "$0")/.."
export customTrustedHost=localhost MONO_IOMAP=all
# the localhost certificate the loopback HTTPS replacements use, made and trusted if missing
bash stubs/make-cert.sh
xvfb-run -a dotnet test MELMETIX.slnx
