#!/usr/bin/env bash
# Installs what is missing (Debian's Mono and Xvfb), builds the kit, its stand-ins, the example and the tests,
# and runs the tests under Mono and Xvfb. Prints "N passed, N failed" last; fails when a test fails.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null || [ ! -e /usr/lib/mono/4.5/Facades/netstandard.dll ]; then
	apt-get update -q
	DEBIAN_FRONTEND=noninteractive apt-get install -y -q --no-install-recommends \
		mono-runtime mono-devel libmono-system-windows-forms4.0-cil xvfb xauth
fi
dotnet build tests/Tests.csproj -c Release -nologo -v q
packages="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')"
result="$(mktemp -d)/result.xml"
status=0
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
	tests/bin/Release/net48/Tests.dll -noshadow -xml "$result" "$@" || status=$?
python3 - "$result" <<'PY'
import sys, xml.etree.ElementTree as ET
a = ET.parse(sys.argv[1]).getroot().find("assembly")
print(f"{a.get('passed')} passed, {a.get('failed')} failed" + (f", {a.get('skipped')} skipped" if a.get('skipped') != '0' else ""))
PY
exit $status
