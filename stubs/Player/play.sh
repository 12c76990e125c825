#!/usr/bin/env bash
# Starts the server stand-in on a free loopback port and the player against it; the client's
# requests reach the stand-in through the standard http_proxy setting. Stops the stand-in when
# the player quits. Commands come from standard input (see Program.cs).
set -euo pipefail
cd "$(dirname "$0")/../.."
data="${SPACE_DATA:-$HOME/.local/share/SpacePlayer}"
mkdir -p "$data"
log="$data/gameserver.log"
dotnet build stubs/Player -v q -nologo >&2
dotnet build stubs/GameServer -v q -nologo >&2
# The log exists before the wait loop reads it, whether or not the server has opened it yet.
: >"$log"
dotnet run --no-build --project stubs/GameServer -- --port 0 --users "$data/users.json" >"$log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null || true' EXIT
port=
for i in $(seq 100); do
	port=$(sed -n 's/.*listening on http:\/\/127\.0\.0\.1:\([0-9]*\).*/\1/p' "$log" | head -1)
	[ -n "$port" ] && break
	sleep 0.2
done
http_proxy="http://127.0.0.1:$port" dotnet run --no-build --project stubs/Player -- --data "$data" "$@"
