#!/usr/bin/env bash
# Builds every part, then runs all the tests under mono and Xvfb.
set -eu
cd "$(dirname "$0")"
for project in 001_Jam/example/Example.csproj tests/*/*.Tests.csproj; do
  [ -f "$project" ] && dotnet build -c Release -nologo -v q "$project"
done
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
MONO_IOMAP=all xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
  tests/*/bin/Release/net48/*.Tests.dll -noshadow
