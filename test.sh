#!/usr/bin/env bash
# Builds every part and runs all tests under Mono; ends with "N passed, N failed".
set -u
cd "$(dirname "$0")"
dotnet build ZALVOVEL.slnx -nologo -v q || { echo "0 passed, 1 failed"; exit 1; }
# The site and its SQL Server stand-in (run-site.sh), warmed up before the tests.
NO_BUILD=1 ./run-site.sh > tests/site.log 2>&1 &
site=$!
trap 'kill $site 2>/dev/null; wait $site 2>/dev/null' EXIT
for _ in $(seq 90); do curl -sf -o /dev/null -m 60 http://127.0.0.1:18080/Error && break; sleep 2; done
runner=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net472)
log=$PWD/tests/last-run.log
cd tests/bin/Debug/net48
mono "$runner/xunit.console.exe" ZALVOVEL.Tests.dll -noshadow -noclass ZALVOVEL.Tests.UtilityTests > "$log" 2>&1
rc=$?
mono "$runner/xunit.console.exe" ZALVOVEL.Tests.dll -noshadow -class ZALVOVEL.Tests.UtilityTests >> "$log" 2>&1 || rc=1
cd ../../../..
grep -E "^\s+\[FAIL\]|Total:" -A3 tests/last-run.log | head -60
read -r total errors failed skipped <<< "$(grep -Eo "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+" tests/last-run.log |
  awk -F'[^0-9]+' '{t+=$2; e+=$3; f+=$4; s+=$5; n++} END {if (n == 2) print t, e, f, s}')"
if [ -z "${total:-}" ]; then cat tests/last-run.log | tail -20; echo "0 passed, 1 failed"; exit 1; fi
echo "$((total - errors - failed - skipped)) passed, $((failed + errors)) failed"
exit $rc
