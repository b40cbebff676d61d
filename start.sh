#!/usr/bin/env bash
# Starts the program under Mono with the stand-ins: ./start.sh zapis | ./start.sh odczyt TYP [SYMBOL_KONTRAHENTA [NUMER_BAZOWY]]
# Without a DISPLAY the windows open under Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
source stubs/srodowisko.sh
program=MINODOR.AsystentSGT2/bin/Debug/net48/MINODOR.AsystentSGT2.exe
if [ -n "${DISPLAY:-}" ]; then mono "$program" "$@"; else xvfb-run -a mono "$program" "$@"; fi
