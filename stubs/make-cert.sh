#!/usr/bin/env bash
# Makes (if missing) a self-signed TLS certificate for localhost in stubs/certs/ (git-ignored) for the
# loopback replacements of this project's runs and tests, and trusts it through the system store
# (update-ca-certificates; with ca-certificates-mono installed this also fills Mono's store).
set -euo pipefail
dir="$(cd "$(dirname "$0")" && pwd)/certs"
mkdir -p "$dir"
if [ ! -f "$dir/localhost.pfx" ] || [ ! -f "$dir/localhost.crt" ]; then
    # Mono's store keeps a certificate by its subject's hash and never replaces one, so each new
    # certificate gets a subject of its own.
    openssl req -x509 -newkey rsa:2048 -nodes -sha256 -days 825 -subj "/CN=localhost/O=loopback replacement $(date +%s%N)" \
        -addext "subjectAltName=DNS:localhost" -addext "extendedKeyUsage=serverAuth" \
        -keyout "$dir/localhost.key" -out "$dir/localhost.crt" 2>/dev/null
    openssl pkcs12 -export -inkey "$dir/localhost.key" -in "$dir/localhost.crt" -out "$dir/localhost.pfx" -passout pass:
fi
trusted=/usr/local/share/ca-certificates/melmetix-localhost.crt
mkdir -p "$(dirname "$trusted")"
if ! cmp -s "$dir/localhost.crt" "$trusted"; then
    cp "$dir/localhost.crt" "$trusted"
    update-ca-certificates >/dev/null
fi
