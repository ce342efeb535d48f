#!/usr/bin/env bash
# Starts the server stand-in in the background and the Player host in the foreground; type commands into the Player.
set -e
cd "$(dirname "$0")"
dotnet build Game.slnx -v q -nologo >/dev/null
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll > gameserver.log 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
dotnet stubs/Player/bin/Debug/net10.0/Player.dll "$@"
