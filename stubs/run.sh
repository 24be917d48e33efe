#!/usr/bin/env bash
# Starts the program against the BELMEVAN-R1 stand-in: builds what is missing, starts two sensors
# (addresses 1 and 2) on /dev/ttyUSB9 and the program with the modem-line stand-in preloaded.
# The program reads and writes PelviVio.conf in the folder this is run from.
# Without a display, xvfb-run gives it one.
set -eu
here="$(cd "$(dirname "$0")" && pwd)"
exe="$here/../src/bin/Debug/net48/PelviVio.exe"
[ -f "$exe" ] || dotnet build "$here/../src/PelviVio.csproj"
[ -f "$here/ptyioctl.so" ] || gcc -shared -fPIC -o "$here/ptyioctl.so" "$here/ptyioctl.c" -ldl
python3 "$here/belmevan_r1.py" /dev/ttyUSB9 1 2 &
stub=$!
trap 'kill $stub' EXIT
sleep 1
if [ -n "${DISPLAY:-}" ]; then
  LD_PRELOAD="$here/ptyioctl.so" mono "$exe"
else
  LD_PRELOAD="$here/ptyioctl.so" xvfb-run -a mono "$exe"
fi
