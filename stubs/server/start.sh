#!/bin/bash
# Starts the stand-in for the storage service (the real one is not available here)
# on https://localhost:443: makes a self-signed server certificate in a run folder,
# trusts it for Mono (per-user new-certs store), starts server.py in the background.
set -euo pipefail
HERE="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
RUN="${SYNC_STUB_RUN:-${TMPDIR:-/tmp}/sync-stub-server}"
mkdir -p "$RUN"
"$HERE/stop.sh" >/dev/null 2>&1 || true

if [ ! -s "$RUN/server.crt" ] || ! openssl x509 -in "$RUN/server.crt" -noout -checkend 86400 >/dev/null; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 825 -subj "/CN=localhost" \
    -keyout "$RUN/server.key" -out "$RUN/server.crt" \
    -addext "subjectAltName=DNS:localhost,IP:127.0.0.1,DNS:127.0.0.1" \
    -addext "extendedKeyUsage=serverAuth" >/dev/null 2>&1
fi
TRUST="${XDG_CONFIG_HOME:-$HOME/.config}/.mono/new-certs/Trust"
mkdir -p "$TRUST"
cp "$RUN/server.crt" "$TRUST/$(openssl x509 -in "$RUN/server.crt" -noout -subject_hash).0"

nohup python3 "$HERE/server.py" "$RUN" >"$RUN/server.log" 2>&1 &
echo $! >"$RUN/server.pid"
for _ in $(seq 50); do
  if python3 -c 'import socket, ssl, sys
c = ssl.create_default_context(cafile=sys.argv[1])
c.wrap_socket(socket.create_connection(("localhost", 443), 1), server_hostname="localhost").close()' "$RUN/server.crt" 2>/dev/null; then
    echo "stand-in server running on https://localhost (pid $(cat "$RUN/server.pid"), log $RUN/server.log)"
    exit 0
  fi
  kill -0 "$(cat "$RUN/server.pid")" 2>/dev/null || break
  sleep 0.2
done
echo "stand-in server did not start; see $RUN/server.log" >&2
cat "$RUN/server.log" >&2
exit 1
