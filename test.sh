#!/usr/bin/env bash
# Builds the library, its stand-ins and tests, puts the device stand-ins in place and runs the
# tests under Xvfb with Mono.
set -eu
cd "$(dirname "$0")"
dotnet build Telveren.slnx -nologo -v q
# the device's programs: Question.exe at its fixed path, ndcucfg.exe in the working directory
mkdir -p /FFSDISK/startup/Programm
cp stubs/Question/bin/Debug/net48/Question.exe /FFSDISK/startup/Programm/
cp stubs/ndcucfg/bin/Debug/net48/ndcucfg.exe tests/bin/Debug/net48/
cd tests/bin/Debug/net48
export MONO_IOMAP=all
xvfb-run -a -s "-screen 0 1024x768x24" mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" Telveren.Tests.dll -parallel none "$@"
