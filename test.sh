#!/bin/bash
# Builds Serf and the SQL Server stand-in, then runs the end-to-end tests (each test run starts Serf itself).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Serf.csproj
dotnet build stubs/SqlServer
log="$(mktemp)"
status=0
dotnet test tests/Serf.Tests 2>&1 | tee "$log" || status=$?
# the runner's totals as one plain closing line
sed -nE 's/.*Failed: +([0-9]+), Passed: +([0-9]+), Skipped: +([0-9]+).*/\2 passed, \1 failed, \3 skipped/p' "$log"
rm -f "$log"
exit "$status"
