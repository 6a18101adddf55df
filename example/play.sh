#!/usr/bin/env bash
# Starts the M2PhotonServer stand-in and the player host together; M2_SERVER points the client at the server.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build stubs/M2PhotonServer -v q -nologo >/dev/null
dotnet build example/Mir2dPlayer -v q -nologo >/dev/null
port="${M2_PORT:-5055}"
dotnet stubs/M2PhotonServer/bin/Debug/net10.0/M2PhotonServer.dll "127.0.0.1:$port" &
server=$!
trap 'kill $server' EXIT
sleep 1
M2_SERVER="127.0.0.1:$port" dotnet example/Mir2dPlayer/bin/Debug/net10.0/Mir2dPlayer.dll
