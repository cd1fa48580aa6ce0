#!/bin/sh
# Builds the program (src/), its tests (tests/) and the path stand-in (stubs/winpath.c).
set -e
cd "$(dirname "$0")"
mkdir -p build
gcc -shared -fPIC -O2 -o build/winpath.so stubs/winpath.c -ldl
dotnet build src/monitor_server.csproj -nologo -v q
if [ "$1" = "tests" ]; then
    dotnet build tests/monitor_server.Tests.csproj -nologo -v q
fi
