#!/usr/bin/env bash
# Builds every part and runs all tests under Mono; ends with "N passed, N failed".
set -u
cd "$(dirname "$0")"
dotnet build ZALVOVEL.slnx -nologo -v q || { echo "0 passed, 1 failed"; exit 1; }
# The SQL Server stand-in (stubs/SqlServerStandIn) on the port the connection strings name.
dotnet stubs/SqlServerStandIn/bin/Debug/net10.0/SqlServerStandIn.dll 14330 > tests/standin.log 2>&1 &
standin=$!
trap 'kill $standin 2>/dev/null' EXIT
for _ in $(seq 50); do grep -q listening tests/standin.log && break; sleep 0.2; done
runner=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net472)
(cd tests/bin/Debug/net48 && mono "$runner/xunit.console.exe" ZALVOVEL.Tests.dll -noshadow) > tests/last-run.log 2>&1
rc=$?
grep -E "^\s+\[FAIL\]|Total:" -A3 tests/last-run.log | head -60
summary=$(grep -Eo "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+" tests/last-run.log | tail -1)
read -r total errors failed skipped <<< "$(echo "$summary" | grep -Eo "[0-9]+" | tr '\n' ' ')"
if [ -z "${total:-}" ]; then cat tests/last-run.log | tail -20; echo "0 passed, 1 failed"; exit 1; fi
echo "$((total - errors - failed - skipped)) passed, $((failed + errors)) failed"
exit $rc
