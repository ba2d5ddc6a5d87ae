#!/usr/bin/env bash
# Builds the native stand-ins under stubs/ with the machine's C compiler.
set -euo pipefail
cd "$(dirname "$0")"
cc -shared -fPIC -o ptyserial/libptyserial.so ptyserial/ptyserial.c -ldl
