#!/usr/bin/env bash
# Sets up, builds and runs the tests under the 32-bit Mono; ends with "N passed, N failed".
set -e
cd "$(dirname "$0")"
bash setup.sh
bash build.sh
runner="$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.x86.exe)"
set +e
rm -f build/results.xml
./mono32.sh "$runner" build/Security.Tests.dll -noshadow -xml build/results.xml
python3 - <<'PY'
import os, xml.etree.ElementTree as ET
if not os.path.exists("build/results.xml"):
    print("0 passed, 1 failed")
else:
    a = ET.parse("build/results.xml").getroot().find("assembly")
    print(f"{a.get('passed')} passed, {int(a.get('failed')) + int(a.get('errors') or 0)} failed")
PY
