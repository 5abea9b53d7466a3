#!/usr/bin/env bash
# Builds the library and its tests, then runs the tests with xunit's console runner under Mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/TORREBEX.Core.Tests -c Release -nologo -v q
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
MONO_IOMAP=all xvfb-run -a mono "$runner" tests/TORREBEX.Core.Tests/bin/Release/net48/TORREBEX.Core.Tests.dll -noshadow "$@"
