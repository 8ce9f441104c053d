#!/usr/bin/env bash
# Starts the program (built by `dotnet build src/CSPocketTerra.csproj`) on the current display, with
# the stand-ins of stubs/: the servers' stand-in as the HTTP proxy, and the browser stand-in on PATH.
cd "$(dirname "$0")"
PATH="$PWD/stubs/browser:$PATH" exec bash stubs/servers/with-standin mono src/bin/Debug/net48/CSPocketTerra.exe "$@"
