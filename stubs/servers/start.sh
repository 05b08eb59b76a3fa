#!/bin/bash
# Stand-in for the servers that module nortevikServerState asks (clock.host.example on port 80,
# updates.example on port 443): starts stubs/servers/server.py on 127.0.0.1 when it is not
# already listening. Run as root. Each step is done once and skipped on later runs:
#   - /etc/hosts points both names at 127.0.0.1;
#   - a throwaway CA and a certificate for updates.example are made in $SERVERS_DIR;
#   - the CA is trusted by the system (update-ca-certificates) and by Mono (cert-sync).
# Usage: bash stubs/servers/start.sh [VERSION]
#   VERSION, when given, is written to $SERVERS_DIR/www/c/latest.h, which updates.example serves
#   as https://updates.example/c/latest.h (read on each request: a test may rewrite it any time).
#   Seconds written to $SERVERS_DIR/clock-offset move the clock that clock.host.example serves;
#   seconds written to $SERVERS_DIR/clock-delay are waited before each of its answers.
# The server runs in the background, its log in ${TMPDIR:-/tmp}/pririNix-servers.log.
set -e
SERVERS_DIR=/var/tmp/pririNix-servers
HERE="$(cd "$(dirname "$0")" && pwd)"
LOG="${TMPDIR:-/tmp}/pririNix-servers.log"
CA_TRUSTED=/usr/local/share/ca-certificates/pririNix-servers-ca.crt
mkdir -p "$SERVERS_DIR/www/c"

if [ -n "$1" ]; then
    echo "$1" > "$SERVERS_DIR/www/c/latest.h"
fi

HOSTS_LINE="127.0.0.1 clock.host.example updates.example"
grep -qxF "$HOSTS_LINE" /etc/hosts || echo "$HOSTS_LINE" >> /etc/hosts

cd "$SERVERS_DIR"
if [ ! -s updates.crt ] || [ ! -s updates.key ] || [ ! -s ca.crt ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -keyout ca.key -out ca.crt \
        -subj "/CN=pririNix servers stand-in CA" >> "$LOG" 2>&1
    openssl req -newkey rsa:2048 -nodes -keyout updates.key -out updates.csr \
        -subj "/CN=updates.example" >> "$LOG" 2>&1
    printf 'subjectAltName=DNS:updates.example\nbasicConstraints=CA:FALSE\nextendedKeyUsage=serverAuth\n' > updates.ext
    openssl x509 -req -in updates.csr -CA ca.crt -CAkey ca.key -CAcreateserial -days 825 \
        -extfile updates.ext -out updates.crt >> "$LOG" 2>&1
fi
if ! cmp -s ca.crt "$CA_TRUSTED"; then
    cp ca.crt "$CA_TRUSTED"
    update-ca-certificates >> "$LOG" 2>&1
    # Mono keeps its own store: import the system bundle, which now holds the CA, into it.
    cert-sync /etc/ssl/certs/ca-certificates.crt >> "$LOG" 2>&1
fi

listening() {
    (exec 3<>/dev/tcp/127.0.0.1/80) 2>/dev/null && (exec 3<>/dev/tcp/127.0.0.1/443) 2>/dev/null
}
if ! listening; then
    setsid nohup python3 "$HERE/server.py" "$SERVERS_DIR" >> "$LOG" 2>&1 < /dev/null &
    for i in $(seq 100); do
        listening && break
        sleep 0.1
    done
    listening || { echo "servers stand-in did not start, see $LOG" >&2; exit 1; }
fi
