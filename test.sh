#!/usr/bin/env bash
# Builds the library, its stand-ins and tests, puts the device stand-ins in place and runs the
# tests under Xvfb with Mono.
set -eu
cd "$(dirname "$0")"
dotnet build Telveren.slnx -nologo -v q
export MONO_IOMAP=all
xvfb-run -a -s "-screen 0 1024x768x24" mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/Telveren.Tests.dll -parallel none "$@"
