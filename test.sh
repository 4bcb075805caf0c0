#!/usr/bin/env bash
# Builds the solution in Release and runs every test assembly under mono.
# Last line: "N passed, N failed". Exits non-zero on a build error or a failed test.
set -u
cd "$(dirname "$0")"
dotnet build Cad.sln -c Release -nologo -v q -clp:ErrorsOnly || { echo "build failed"; echo "0 passed, 1 failed"; exit 1; }
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
run() { if [ -z "${DISPLAY:-}" ]; then xvfb-run -a "$@"; else "$@"; fi; }
passed=0; failed=0; status=0
for proj in $(dotnet sln Cad.sln list | grep -E '^tests/.*\.csproj$'); do
  name=$(basename "$proj" .csproj)
  dll="$(dirname "$proj")/bin/Release/net48/$name.dll"
  out=$(MONO_IOMAP=all run mono "$runner" "$dll" -nologo -noshadow 2>&1); rc=$?
  echo "$out"
  line=$(echo "$out" | grep -E "^ +$name(\\.dll)? +Total:" | tail -1)
  num() { echo "$line" | grep -oE "$1: [0-9]+" | grep -oE "[0-9]+" || echo 0; }
  total=$(num Total); fails=$(num Failed); errs=$(num Errors)
  if [ -z "$line" ]; then failed=$((failed+1)); status=1; continue; fi
  passed=$((passed+total-fails)); failed=$((failed+fails+errs))
  [ "$rc" -ne 0 ] && status=1
done
[ "$failed" -gt 0 ] && status=1
echo "$passed passed, $failed failed"
exit $status
