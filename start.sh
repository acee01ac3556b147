#!/usr/bin/env bash
# Builds the screen, makes the database when it is missing, and serves
# http://127.0.0.1:8080/UID02170A.aspx?ZZLiveBlock=DEMO until interrupted.
set -e
cd "$(dirname "$0")"
dotnet build src/Ixlelin.csproj -nologo -v q
mkdir -p src/App_Data tmp
[ -f src/App_Data/ixlelin.db ] || sqlite3 src/App_Data/ixlelin.db < db/ixlelin.sql
fastcgi-mono-server4 /applications=/:"$PWD/src/" /socket=tcp:127.0.0.1:9000 &
fastcgi=$!
nginx -p "$PWD/" -c conf/nginx.conf &
web=$!
trap 'kill $fastcgi $web 2>/dev/null' EXIT INT TERM
wait
