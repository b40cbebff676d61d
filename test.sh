#!/usr/bin/env bash
# Builds everything and runs all tests under Mono and Xvfb, with the stand-ins started.
set -euo pipefail
cd "$(dirname "$0")"
source stubs/srodowisko.sh
pakietyNuGet=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
wynik=0
timeout 900 xvfb-run -a mono "$pakietyNuGet/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
  tests/MINODOR.Tests/bin/Debug/net48/MINODOR.Tests.dll -noshadow -xml tests/wynik.xml "$@" || wynik=$?
[ ! -f tests/wynik.xml ] || sed -n 's/.*<assembly [^>]*passed="\([0-9]*\)" failed="\([0-9]*\)".*/\1 passed, \2 failed/p' tests/wynik.xml
rm -f tests/wynik.xml
exit $wynik
