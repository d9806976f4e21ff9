#!/usr/bin/env bash
# Builds the stand-in for the Visual FoxPro ODBC driver and registers it, under the name the
# program uses, in an odbcinst.ini beside it: point ODBCSYSINI at stubs/vfpodbc/bin.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
mkdir -p "$here/bin"
gcc -shared -fPIC -O1 -Wall -Wno-format-truncation -Wno-misleading-indentation -Wl,-Bsymbolic \
  -o "$here/bin/libvfpodbc.so" "$here/vfpodbc.c" "$here/vfp.c"
printf '[Microsoft Visual FoxPro Driver]\nDescription = Stand-in for the Visual FoxPro ODBC driver\nDriver = %s\nThreading = 0\n' "$here/bin/libvfpodbc.so" > "$here/bin/odbcinst.ini"
: > "$here/bin/odbc.ini"
