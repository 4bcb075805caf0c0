#!/usr/bin/env bash
# Starts the program under mono (through xvfb-run where there is no display).
cd "$(dirname "$0")"
exe=001_Cad/bin/Release/net48/Cad.exe
plugin=001_Cad/bin/Release/net48/PlugIns/Cad.PlugIns.SolidConstruction.Tools.dll
if [ ! -f 001_Cad/Cad.csproj ] || ! grep -q '<OutputType>WinExe</OutputType>' 001_Cad/Cad.csproj; then
  echo "The program's start does not exist yet: 001_Cad/Cad.csproj builds no Cad.exe." >&2
  exit 1
fi
# The plug-in's build builds the program first and copies the plug-in into the program's PlugIns folder.
if [ ! -f "$exe" ] || [ ! -f "$plugin" ]; then
  dotnet build 002_CadPlugInsSolidConstructionTools/SolidConstructionTools.csproj -c Release -nologo -v q || exit 1
fi
export MONO_IOMAP=all
if [ -z "${DISPLAY:-}" ]; then exec xvfb-run -a mono "$exe" "$@"; else exec mono "$exe" "$@"; fi
