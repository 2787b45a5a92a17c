#!/usr/bin/env bash
# Starts the example COM host against the stand-in gateway on 127.0.0.1 (set up and built first).
# Extra arguments are the request's name=value pairs.
set -e
cd "$(dirname "$0")"
bash setup.sh
bash build.sh >/dev/null
port=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
bundle=$(mktemp)
coproc GATEWAY { exec python3 stubs/gateway.py "$port" "$bundle"; }
trap 'kill $GATEWAY_PID 2>/dev/null; rm -f "$bundle"' EXIT
read -r ready <&"${GATEWAY[0]}"
cd build
TCLINK_HOST=localhost TCLINK_PORT=$port TCLINK_CA_FILE=$bundle ../mono32.sh Host.exe "$@"
