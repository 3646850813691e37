#!/usr/bin/env bash
# Starts the game server stand-in on 127.0.0.1, then the game pointed at it; typed commands
# (click, type, key, wait, screen, quit) go to the game on standard input.
set -euo pipefail
cd "$(dirname "$0")"
export GAME_SERVER_PORT="${GAME_SERVER_PORT:-18080}"
export GAME_SERVER="127.0.0.1:$GAME_SERVER_PORT"
export GAME_SERVER_DATA="${GAME_SERVER_DATA:-$PWD/.run/server}"
export GAME_DATA_DIR="${GAME_DATA_DIR:-$PWD/.run/player}"
dotnet build Game.sln -nologo -v q >/dev/null
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll >"${TMPDIR:-/tmp}/gameserver.log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
dotnet bin/Debug/net10.0/Game.dll
