#!/bin/sh
# Start command: builds when needed and runs the server under Mono with the
# path stand-in, in the run folder (first argument, default ./run), where the
# program keeps its resources\ folder and its database mydb.db.
set -e
top=$(cd "$(dirname "$0")" && pwd)
exe="$top/src/bin/Debug/net48/monitor_server.exe"
if [ ! -f "$exe" ] || [ ! -f "$top/build/winpath.so" ] || [ -n "$(find "$top/src" "$top/stubs" -newer "$exe" -type f ! -path '*/bin/*' ! -path '*/obj/*')" ]; then
    "$top/build.sh"
fi
run=${1:-"$top/run"}
mkdir -p "$run/resources"
cd "$run"
# Stand-in for the .NET 2.0 file that Program.Dependences() requires (C:\Windows\... under the path stand-in).
mkdir -p "C:/Windows/Microsoft.NET/Framework/v2.0.50727"
touch "C:/Windows/Microsoft.NET/Framework/v2.0.50727/System.Data.dll"
[ -f mydb.db ] || sqlite3 mydb.db < "$top/src/schema.sql"
[ -f resources/DBServerName.txt ] || echo "mydb.db" > resources/DBServerName.txt
LD_PRELOAD="$top/build/winpath.so" exec mono "$exe"
