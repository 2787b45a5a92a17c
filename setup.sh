#!/usr/bin/env bash
# Installs what the build and runs need on a fresh Debian machine (see ../shared/PLAN.md).
set -e
cd "$(dirname "$0")"
if [ ! -x .mono32/usr/bin/mono-sgen ] || [ ! -d .mono32/facades ] || ! command -v mono >/dev/null || [ ! -e /usr/lib/i386-linux-gnu/libgssapi_krb5.so.2 ] || [ ! -d /usr/lib/mono/gac/System.Xml.Linq ]; then
  dpkg --add-architecture i386
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-runtime libc6:i386 libssl3:i386 libgssapi-krb5-2:i386 gcc-multilib openssl python3 libmono-system-xml-linq4.0-cil >/dev/null
  rm -rf .mono32 && mkdir -p .mono32/deb
  (cd .mono32/deb && apt-get download -qq mono-runtime-sgen:i386 mono-runtime-common:i386)
  for d in .mono32/deb/mono-runtime*.deb; do dpkg -x "$d" .mono32; done
  ln -sfn /usr/lib/mono .mono32/usr/lib/mono
  # the facade assemblies (System.Runtime, netstandard...) that xunit needs, from mono-devel's package
  (cd .mono32/deb && apt-get download -qq mono-devel && mkdir devel && dpkg -x mono-devel_*.deb devel)
  mkdir -p .mono32/facades && cp .mono32/deb/devel/usr/lib/mono/4.5/Facades/*.dll .mono32/facades/
  rm -rf .mono32/deb
fi
