#!/usr/bin/env bash
# The start: builds the game, starts the map/content server stand-in on a free 127.0.0.1 port,
# points the game at it (http_proxy) and runs example/ with this script's standard input.
set -euo pipefail
cd "$(dirname "$0")"

if ! out=$(dotnet build Call911.sln -nologo -v q -clp:ErrorsOnly </dev/null 2>&1); then
	printf '%s\n' "$out" >&2
	exit 1
fi

coproc SERVER { exec dotnet stubs/MapServer/bin/Debug/net10.0/MapServer.dll 0; }
server_pid=$SERVER_PID server_out=${SERVER[0]} server_in=${SERVER[1]}
stop_server() {
	eval "exec ${server_in}>&-" 2>/dev/null || true   # closing its stdin ends the server
	wait "$server_pid" 2>/dev/null || true
}
trap stop_server EXIT

read -r -t 30 line <&"$server_out" || { echo "the map server did not start" >&2; exit 1; }
port=${line##*:}
export http_proxy="http://127.0.0.1:$port" HTTP_PROXY="http://127.0.0.1:$port"

dotnet example/bin/Debug/net10.0/Call911.Example.dll "$@"
