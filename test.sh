#!/usr/bin/env bash
# Installs what is missing, builds everything (the native stand-ins included) and runs all tests.
set -euo pipefail
cd "$(dirname "$0")"

packages="mono-devel libmono-system-web-extensions4.0-cil libmono-system-data4.0-cil libmono-system-web4.0-cil gcc make"
missing=""
for p in $packages; do
    dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends $missing
fi

make -C stubs/native
dotnet restore Enterprise.sln
dotnet build Enterprise.sln --no-restore
export MONO_IOMAP=all
dotnet test Enterprise.sln --no-build 2>&1 | tee test.log
passed=$(sed -n 's/.*Passed: *\([0-9]*\),.*/\1/p' test.log | tail -1)
failed=$(sed -n 's/.*Failed: *\([0-9]*\),.*/\1/p' test.log | tail -1)
echo "${passed:-0} passed, ${failed:-0} failed"
