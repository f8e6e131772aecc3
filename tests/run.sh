#!/usr/bin/env bash
# Builds the library, the start program, the stand-ins and the tests, starts what the tests talk
# to (Xvfb, the SQL Server stand-in, the FTP server, the serial cable, CUPS with the PDF printer),
# runs all tests under Mono and stops it all again. Run from the project's root: bash tests/run.sh
set -u
cd "$(dirname "$0")/.."
ROOT=$PWD
WORK=$(mktemp -d /tmp/admin-tests.XXXXXX)
PIDS=()
cleanup() {
  for p in "${PIDS[@]}"; do kill "$p" 2>/dev/null; done
  want serial && bash "$ROOT/stubs/serial/cable.sh" stop >/dev/null 2>&1
  wait 2>/dev/null
}
trap cleanup EXIT
# TEST_SERVICES picks the services to start (all by default)
want() { [[ " ${TEST_SERVICES-sql ftp serial printer} " == *" $1 "* ]]; }

want sql && { dotnet build stubs/SqlServer/SqlServer.csproj -nologo -v q -clp:ErrorsOnly || exit 1; }
for p in start/Start.csproj tests/Tests.csproj; do
  dotnet build "$p" -nologo -v q -clp:ErrorsOnly || exit 1
done
RUNNER=$(find ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48 -maxdepth 1 -type f)
cp $RUNNER tests/bin/

if [ -z "${DISPLAY:-}" ]; then
  Xvfb :97 -screen 0 1280x1024x24 >/dev/null 2>&1 & PIDS+=($!)
  export DISPLAY=:97
fi
export MONO_IOMAP=all

# SQL Server stand-in on 127.0.0.1, reached as .\SQLEXPRESS through its browser answer
export SQL_USER=sa SQL_PASSWORD=Test.Pass1 SQL_PORT=${SQL_PORT:-14330} SQL_DATA="$WORK/sql"
if want sql; then
  mkdir -p "$SQL_DATA"
  mono stubs/SqlServer/bin/SqlServer.exe --data "$SQL_DATA" --port "$SQL_PORT" --instance SQLEXPRESS \
    --login "$SQL_USER:$SQL_PASSWORD" > "$WORK/sql.log" 2>&1 & PIDS+=($!)
  for i in $(seq 50); do grep -q "listening" "$WORK/sql.log" && break; sleep 0.2; done
fi

# FTP: Debian's pyftpdlib (for Debian's python3) with its own user, password and folder
export FTP_PORT=${FTP_PORT:-2121} FTP_USER=tester FTP_PASS=ftp.pass1 FTP_DIR="$WORK/ftp"
if want ftp; then
  mkdir -p "$FTP_DIR"
  /usr/bin/python3 tests/ftpd.py "$FTP_PORT" "$FTP_USER" "$FTP_PASS" "$FTP_DIR" > "$WORK/ftp.log" 2>&1 & PIDS+=($!)
fi

# Serial: a virtual cable, /dev/ttyUSB0 <-> $SERIAL_PEER
export SERIAL_PEER=/tmp/serial_peer
if want serial; then
  bash stubs/serial/cable.sh start > "$WORK/serial.log" 2>&1
  export LD_PRELOAD=$ROOT/stubs/serial/bin/ptyshim.so
fi

# Printer: CUPS with cups-pdf as the default printer; PDF_DIR is where its PDFs appear
want printer && export PDF_DIR=$(bash tests/printer.sh 2> "$WORK/cups.log" | tail -1)
sleep 1

cd tests/bin
mono xunit.console.exe Tests.dll -noappdomain "$@" | tee "$WORK/result.txt"
rc=${PIPESTATUS[0]}
sum=$(grep -E "Total: [0-9]+" "$WORK/result.txt" | tail -1)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$sum"); failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$sum")
err=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$sum"); skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$sum")
[ -n "$sum" ] && echo "$((total - failed - skipped)) passed, $((failed + err)) failed, $skipped skipped"
exit $rc
