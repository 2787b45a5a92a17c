#!/usr/bin/env bash
# Installs what the build and runs need on a fresh Debian machine (see ../shared/PLAN.md).
set -e
cd "$(dirname "$0")"
if [ ! -x .mono32/usr/bin/mono-sgen ] || ! command -v mono >/dev/null || [ ! -e /usr/lib/i386-linux-gnu/libgssapi_krb5.so.2 ]; then
  dpkg --add-architecture i386
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-runtime libc6:i386 libssl3:i386 libgssapi-krb5-2:i386 gcc-multilib openssl python3 >/dev/null
  rm -rf .mono32 && mkdir -p .mono32/deb
  (cd .mono32/deb && apt-get download -qq mono-runtime-sgen:i386 mono-runtime-common:i386)
  for d in .mono32/deb/*.deb; do dpkg -x "$d" .mono32; done
  ln -sfn /usr/lib/mono .mono32/usr/lib/mono
fi
