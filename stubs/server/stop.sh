#!/bin/bash
# Stops the stand-in for the storage service (the real one is not available here) started by start.sh.
RUN="${SYNC_STUB_RUN:-${TMPDIR:-/tmp}/sync-stub-server}"
[ -s "$RUN/server.pid" ] || { echo "not running"; exit 0; }
PID="$(cat "$RUN/server.pid")"
rm -f "$RUN/server.pid"
kill "$PID" 2>/dev/null || { echo "not running"; exit 0; }
for _ in $(seq 50); do kill -0 "$PID" 2>/dev/null || { echo "stopped"; exit 0; }; sleep 0.1; done
kill -9 "$PID" 2>/dev/null; echo "stopped (killed)"
