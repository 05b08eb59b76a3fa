#!/bin/bash
# Builds the Linux stand-ins for kernel32.dll / user32.dll: bash stubs/win32/build.sh OUTDIR
set -e
out=${1:?usage: build.sh OUTDIR}
mkdir -p "$out"
for lib in kernel32 user32; do
    gcc -shared -fPIC -O2 -Wall -o "$out/lib$lib.so" "$(dirname "$0")/$lib.c"
done
