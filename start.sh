#!/usr/bin/env bash
# Builds the site and serves src/ on http://127.0.0.1:8080: nginx passes every request to
# fastcgi-mono-server4, which runs in the current directory. Prints the servers' process ids.
set -e
repo=$(cd "$(dirname "$0")" && pwd)
run=${TMPDIR:-/tmp}/crwp
mkdir -p "$run"
dotnet build "$repo/src/CustomCRWP.csproj" -nologo -v q
fastcgi-mono-server4 /applications=/:"$repo/src" /socket=tcp:127.0.0.1:9000 > "$run/fastcgi.log" 2>&1 &
echo $! > "$run/fastcgi.pid"
nginx -p "$repo/" -c nginx.conf -g "pid $run/nginx.pid; error_log $run/error.log;"
for i in $(seq 60); do curl -sfo /dev/null http://127.0.0.1:8080/CrystalImageHandler.aspx && break; sleep 1; done
echo "servers: $(cat "$run/fastcgi.pid" "$run/nginx.pid" | tr '\n' ' ')(stop: kill \$(cat $run/*.pid))"
