#!/usr/bin/env bash
# Builds everything (program, Google stand-in, tests) and runs the tests under Mono and Xvfb.
# The test runner is laid out as the program is installed, in <book>/NORTEREL/AgendaSync/ of a
# sample book (run/test-quaderno), so that the program's own start finds the book.
set -eu
repo=$(cd "$(dirname "$0")" && pwd)
dotnet build "$repo/tests/AgendaSync.Tests/AgendaSync.Tests.csproj" -nologo -v q
"$repo/stubs/vfpodbc/build.sh"
book=$repo/run/test-quaderno
rm -rf "$book"
"$repo/stubs/quaderno/crea-quaderno.sh" "$book"
exe=$book/NORTEREL/AgendaSync
mkdir -p "$exe"
cp -r "$repo/tests/AgendaSync.Tests/bin/Debug/net48/." "$exe/"
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
cp -r "$packages/xunit.runner.console/2.9.3/tools/net48/." "$exe/"
printf '{"installed":{"client_id":"stand-in.apps.googleusercontent.com","client_secret":"stand-in","auth_uri":"https://accounts.google.com/o/oauth2/auth","token_uri":"https://oauth2.googleapis.com/token","redirect_uris":["http://localhost"]}}' > "$exe/credentials.json"
"$repo/stubs/quaderno/google-signin.sh" "$exe" studio.esempio@gmail.com studio.secondo@gmail.com
export AGENDASYNC_GOOGLE_STORE=$book/google MONO_IOMAP=all LANG=it_IT.UTF-8
export ODBCSYSINI=$repo/stubs/vfpodbc/bin ODBCINI=$repo/stubs/vfpodbc/bin/odbc.ini
port=${AGENDASYNC_INTERNET_PORT:-18081}
python3 "$repo/stubs/quaderno/internet.py" "$port" & internet=$!
trap 'kill $internet 2>/dev/null' EXIT
export http_proxy=http://127.0.0.1:$port
cd "$exe"
set +e
# A window manager, as on the users' desktops: minimised and restored windows need one.
xvfb-run -a -s "-screen 0 1280x1024x24" bash -c 'openbox & sleep 1; mono xunit.console.exe AgendaSync.Tests.dll -noappdomain -parallel none "$@"' runner "$@" | tee "$book/risultati.txt"
rc=${PIPESTATUS[0]}
set -e
# The plain closing line: N passed, N failed, N skipped.
grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*, Skipped: [0-9]*' "$book/risultati.txt" | tail -1 |
  awk -F'[:,] *' '{ printf "%d passed, %d failed, %d skipped\n", $2 - $6 - $8 - $4, $6 + $4, $8 }'
exit $rc
