#!/usr/bin/env bash
# Builds Client.sln and runs every test assembly under Mono with the xunit console runner.
# Ends with one line "N passed, N failed" summed over all test assemblies.
set -u
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build Client.sln -c Debug -nologo -v:q -clp:ErrorsOnly || exit 1
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
passed=0; failed=0; rc=0
for dll in tests/*/bin/Debug/*.Tests.dll; do
  [ -f "$dll" ] || continue
  xml=$(mktemp)
  mono "$runner" "$dll" -noshadow -parallel none -xml "$xml" || rc=1
  p=$(grep -o '<assembly [^>]*' "$xml" | grep -o ' passed="[0-9]*"' | grep -o '[0-9]*')
  f=$(grep -o '<assembly [^>]*' "$xml" | grep -o ' failed="[0-9]*"' | grep -o '[0-9]*')
  e=$(grep -o '<assembly [^>]*' "$xml" | grep -o ' errors="[0-9]*"' | grep -o '[0-9]*')
  [ -n "$p" ] || rc=1
  passed=$((passed + ${p:-0})); failed=$((failed + ${f:-0} + ${e:-0}))
  rm -f "$xml"
done
[ "$failed" -eq 0 ] || rc=1
echo "$passed passed, $failed failed"
exit $rc
