#!/usr/bin/env bash
# The test command: builds the tests, then runs each test class in a test host of its own. Under Mono,
# WinForms shares one X connection among threads, and the windows that terminal libraries keep on threads
# of their own outlive the class that made them; a later class's windows then wait on them or crash. A class
# that fails is run once more, in a new host (now and then the X server refuses a host's connection). A host
# with no test result for 5 minutes (the slowest class runs in about 2.5) has hung: vstest's blame ends it and
# its children, names the test it was running, and the class counts as failed.
set -uo pipefail
cd "$(dirname "$0")/.."
dotnet build tests/Tests.csproj || exit 1
failed=()
for class in $(grep -ho "public class [A-Za-z]*Tests\b" tests/*.cs | awk '{print $3}' | sort -u); do
  run() { dotnet test tests/Tests.csproj --no-build --filter "FullyQualifiedName~Tests.$class." \
    --blame-hang-timeout 5m --blame-hang-dump-type none; }
  run || { echo "Running $class again"; run; } || failed+=("$class")
done
[ ${#failed[@]} -eq 0 ] && echo "All test classes passed." && exit 0
echo "Failed: ${failed[*]}"
exit 1
