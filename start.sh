#!/usr/bin/env bash
# Starts the program under mono (through xvfb-run where there is no display).
cd "$(dirname "$0")"
exe=001_Cad/bin/Release/net48/Cad.exe
if [ ! -f 001_Cad/Cad.csproj ] || ! grep -q '<OutputType>WinExe</OutputType>' 001_Cad/Cad.csproj; then
  echo "The program's start does not exist yet: 001_Cad/Cad.csproj builds no Cad.exe." >&2
  exit 1
fi
[ -f "$exe" ] || dotnet build 001_Cad/Cad.csproj -c Release -nologo -v q || exit 1
export MONO_IOMAP=all
if [ -z "${DISPLAY:-}" ]; then exec xvfb-run -a mono "$exe" "$@"; else exec mono "$exe" "$@"; fi
