#!/usr/bin/env bash
# Runs an x86 assembly under the 32-bit Mono that setup.sh extracts into .mono32.
here="$(cd "$(dirname "$0")" && pwd)"
export MONO_CFG_DIR="$here/.mono32/etc"
exec "$here/.mono32/usr/bin/mono-sgen" "$@"
