#!/usr/bin/env bash
# Starts the Contoso Aware stand-in (server.py) on https://127.0.0.1:PORT. On first use it makes
# a certificate for localhost and 127.0.0.1 and has the system, and through ca-certificates-mono
# Mono, trust it (needs root). Arguments go on to server.py: --port, --output, --required,
# --recommended, --latest.
set -e
here=$(cd "$(dirname "$0")" && pwd)
certs=${AWARE_CERT_DIR:-$HOME/.aware-standin}
mkdir -p "$certs"
if [ ! -f "$certs/server.crt" ] || [ ! -f /usr/local/share/ca-certificates/aware-standin.crt ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=localhost" \
        -addext "subjectAltName=DNS:localhost,IP:127.0.0.1" \
        -keyout "$certs/server.key" -out "$certs/server.crt" 2>/dev/null
    cp "$certs/server.crt" /usr/local/share/ca-certificates/aware-standin.crt
    update-ca-certificates >/dev/null 2>&1
    command -v cert-sync >/dev/null && cert-sync /etc/ssl/certs/ca-certificates.crt >/dev/null 2>&1 || true
fi
exec python3 "$here/server.py" --cert "$certs/server.crt" --key "$certs/server.key" "$@"
