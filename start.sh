#!/usr/bin/env bash
# Starts the program (built by `dotnet build src/CSPocketTerra.csproj`) on the current display, with
# the stand-ins of stubs/: the servers' stand-in as the HTTP proxy, and the browser stand-in on PATH;
# fonts.conf sets the fonts the forms' text fits in.
cd "$(dirname "$0")"
FONTCONFIG_FILE="$PWD/fonts.conf" PATH="$PWD/stubs/browser:$PATH" exec bash stubs/servers/with-standin mono src/bin/Debug/net48/CSPocketTerra.exe "$@"
