#!/usr/bin/env bash
# Starts the example host. With no arguments: the Import Flare Project Wizard on a fresh copy of the sample pair
# (target and source). Otherwise the arguments go to the example as they are (see README.md). Runs under Xvfb when
# there is no display.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
dotnet build "$here/Example.csproj" -c Release -nologo -v q >&2
args=("$@")
if [ $# -eq 0 ]; then
	copy="$(mktemp -d)"
	cp -r "$here/sample/." "$copy"
	echo "sample projects copied to $copy" >&2
	args=("$copy/Target/Target.flprj" "$copy/Source/Source.flprj")
fi
run=(mono "$here/bin/Release/net48/Example.exe" "${args[@]}")
if [ -z "${DISPLAY:-}" ]; then run=(xvfb-run -a "${run[@]}"); fi
exec "${run[@]}"
