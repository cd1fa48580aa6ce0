#!/bin/sh
# The test command: builds the program, the tests and the path stand-in, then runs
# the tests under Mono with xunit's console runner, in Xvfb, with the path stand-in.
set -e
cd "$(dirname "$0")"
./build.sh tests
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
xvfb-run -a env LD_PRELOAD="$PWD/build/winpath.so" mono "$runner" tests/bin/Debug/net48/monitor_server.Tests.dll "$@"
