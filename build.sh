#!/usr/bin/env bash
# Builds the module, its stand-in library, the start example and the tests into build/.
set -e
cd "$(dirname "$0")"
mkdir -p build
gcc -m32 -shared -fPIC -O1 -o build/libwinhost.so stubs/winhost.c -L/usr/lib/i386-linux-gnu -l:libssl.so.3 -lpthread -ldl
dotnet build example/Host/Host.csproj -o build -nologo -v q
dotnet build tests/Security.Tests.csproj -o build -nologo -v q
cp .mono32/facades/*.dll build/
