#!/usr/bin/env bash
# Builds the program and its tests, then runs the tests under Mono on a virtual display.
set -e
cd "$(dirname "$0")/.."
dotnet build tests/Close.Tests/Close.Tests.csproj -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
rm -rf tests/Close.Tests/bin/Debug/net48/Settings
MONO_IOMAP=all xvfb-run -a mono "$runner" tests/Close.Tests/bin/Debug/net48/Close.Tests.dll -noshadow -parallel none
