#!/usr/bin/env bash
# Stand-in for the appointment book starting the program: builds if needed, makes the sample book
# (run/quaderno), lays out <book>/NORTEREL/AgendaSync/ with the program, signs in the sample
# account, starts the Internet stand-in and runs the program with the given argument
# (M4G3_5YNC manual, A4G3_5YNC automatic, none, or anything else), under Xvfb when there is no display.
# Usage: stubs/quaderno/avvia.sh [argument]   (environment: AGENDASYNC_EMAIL, the sample account;
# AGENDASYNC_VECCHIA_VERSIONE=1 lays out the old version's files in the book first)
set -eu
repo=$(cd "$(dirname "$0")/../.." && pwd)
book=${AGENDASYNC_BOOK:-$repo/run/quaderno}
email=${AGENDASYNC_EMAIL:-studio.esempio@gmail.com}
out=$repo/src/bin/Debug/net48
[ -f "$out/AgendaSync.exe" ] || dotnet build "$repo/src/AgendaSync.csproj" -v q -nologo
[ -f "$repo/stubs/vfpodbc/bin/libvfpodbc.so" ] || "$repo/stubs/vfpodbc/build.sh"
[ -d "$book/CONFIG" ] || "$repo/stubs/quaderno/crea-quaderno.sh" "$book"
exe=$book/NORTEREL/AgendaSync
mkdir -p "$exe"
cp -r "$out/." "$exe/"
[ -f "$exe/credentials.json" ] || printf '{"installed":{"client_id":"stand-in.apps.googleusercontent.com","client_secret":"stand-in","auth_uri":"https://accounts.google.com/o/oauth2/auth","token_uri":"https://oauth2.googleapis.com/token","redirect_uris":["http://localhost"]}}' > "$exe/credentials.json"
"$repo/stubs/quaderno/google-signin.sh" "$exe" $email
export AGENDASYNC_GOOGLE_STORE=${AGENDASYNC_GOOGLE_STORE:-$repo/run/google}
[ -z "${AGENDASYNC_VECCHIA_VERSIONE:-}" ] || "$repo/stubs/quaderno/vecchia-versione.sh" "$book" $email
export MONO_IOMAP=all LANG=it_IT.UTF-8 ODBCSYSINI=$repo/stubs/vfpodbc/bin ODBCINI=$repo/stubs/vfpodbc/bin/odbc.ini
port=${AGENDASYNC_INTERNET_PORT:-18080}
python3 "$repo/stubs/quaderno/internet.py" "$port" & internet=$!
trap 'kill $internet 2>/dev/null' EXIT
export http_proxy=http://127.0.0.1:$port
cd "$exe"
if [ -n "${DISPLAY:-}" ]; then mono AgendaSync.exe "$@"; else xvfb-run -a -s "-screen 0 1280x1024x24" bash -c 'openbox & sleep 1; mono AgendaSync.exe "$@"' avvia "$@"; fi
