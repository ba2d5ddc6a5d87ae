#!/usr/bin/env bash
# Builds the native stand-ins under stubs/ with the machine's C compiler.
set -euo pipefail
cd "$(dirname "$0")"
cc -shared -fPIC -o ptyserial/libptyserial.so ptyserial/ptyserial.c -ldl
cc -shared -fPIC -o gdiplusfix/libgdiplusfix.so gdiplusfix/gdiplusfix.c -ldl -Wl,--no-as-needed -l:libgdiplus.so.0
# Mono config (MONO_CONFIG) that sends System.Drawing's "gdiplus" calls through the shim: the machine's config
# with the gdiplus targets pointed at it.
sed -E "s#(dll=\"gdiplus(\.dll)?\") target=\"libgdiplus\.so\.0\"#\1 target=\"$PWD/gdiplusfix/libgdiplusfix.so\"#" \
  /etc/mono/config > gdiplusfix/gdiplusfix.config
