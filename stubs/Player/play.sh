#!/usr/bin/env bash
# Starts the game with the server stand-in: builds both, runs the server on 127.0.0.1:$GAME_SERVER_PORT (default
# 8765, log in $GAME_SERVER_LOG), points the game's HTTP at it and stops it when the game quits. The player types
# commands (tap NAME, show, key Escape, quit ...); the persistent folder is $UNITY_PERSISTENT_PATH.
set -e
cd "$(dirname "$0")/../.."
PORT=${GAME_SERVER_PORT:-8765}
LOG=${GAME_SERVER_LOG:-${TMPDIR:-/tmp}/gameserver-$PORT.log}
for p in stubs/GameServer/GameServer.csproj stubs/Player/Player.csproj; do
    out=$(dotnet build "$p" -nologo -v q $BUILD_ARGS 2>&1) || { echo "$out" >&2; exit 1; }
done
path() { dotnet msbuild "$1" $BUILD_ARGS -getProperty:TargetPath; }
# A second game (another terminal, another UNITY_PERSISTENT_PATH) joins the server already answering on PORT.
if (exec 3<>/dev/tcp/127.0.0.1/$PORT) 2>/dev/null; then
    echo "server stand-in already on 127.0.0.1:$PORT"
else
    dotnet "$(path stubs/GameServer/GameServer.csproj)" "$PORT" "$PWD" > "$LOG" 2>&1 &
    SERVER=$!
    trap 'kill $SERVER 2>/dev/null' EXIT
    trap 'exit 1' HUP INT TERM
    until grep -qs listening "$LOG"; do
        kill -0 $SERVER 2>/dev/null || { cat "$LOG" >&2; exit 1; }
        sleep 0.2
    done
    echo "server stand-in on 127.0.0.1:$PORT, log $LOG"
fi
http_proxy=http://127.0.0.1:$PORT no_proxy= dotnet "$(path stubs/Player/Player.csproj)"
