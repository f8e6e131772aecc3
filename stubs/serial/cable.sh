#!/bin/sh
# Virtual serial cable, a stand-in for a serial device used to run this project's jobs on Linux;
# not a real port. socat joins two ptys: LINK_A (default /dev/ttyUSB0, so Mono's
# SerialPort.GetPortNames lists it) is the program's port, LINK_B (default /tmp/serial_peer) is
# the device's end. Mono must run with LD_PRELOAD=bin/ptyshim.so, which answers the modem-line
# ioctls a pty lacks.
# Usage: cable.sh start|stop   (env: LINK_A, LINK_B, CABLE_PIDFILE)
set -e

DIR=$(cd "$(dirname "$0")" && pwd)
SHIM="$DIR/bin/ptyshim.so"
LINK_A=${LINK_A:-/dev/ttyUSB0}
LINK_B=${LINK_B:-/tmp/serial_peer}
PIDFILE=${CABLE_PIDFILE:-$DIR/bin/cable.pid}
LOG="$DIR/bin/socat.log"

running() {
    [ -f "$PIDFILE" ] && kill -0 "$(cat "$PIDFILE")" 2>/dev/null
}

start() {
    mkdir -p "$DIR/bin"
    if [ ! -f "$SHIM" ] || [ "$DIR/ptyshim.c" -nt "$SHIM" ]; then
        gcc -shared -fPIC -O2 -Wall -o "$SHIM" "$DIR/ptyshim.c" -ldl
    fi
    if running; then
        echo "cable already running (pid $(cat "$PIDFILE"))"
    else
        for link in "$LINK_A" "$LINK_B"; do
            if [ -e "$link" ] && [ ! -L "$link" ]; then
                echo "$link exists and is not a link; set LINK_A/LINK_B" >&2
                exit 1
            fi
        done
        env -u LD_PRELOAD socat -d -d "pty,raw,echo=0,link=$LINK_A" "pty,raw,echo=0,link=$LINK_B" \
            >"$LOG" 2>&1 &
        echo $! >"$PIDFILE"
        tries=0
        until [ -e "$LINK_A" ] && [ -e "$LINK_B" ]; do
            tries=$((tries + 1))
            if [ $tries -gt 50 ] || ! running; then
                echo "socat did not make $LINK_A and $LINK_B:" >&2
                cat "$LOG" >&2
                stop
                exit 1
            fi
            sleep 0.1
        done
        echo "cable: $LINK_A <-> $LINK_B (pid $(cat "$PIDFILE"))"
    fi
    echo "export LD_PRELOAD=$SHIM"
}

stop() {
    if running; then
        pid=$(cat "$PIDFILE")
        kill "$pid"
        while kill -0 "$pid" 2>/dev/null; do sleep 0.1; done
        echo "cable stopped"
    fi
    rm -f "$PIDFILE"
}

case "$1" in
    start) start ;;
    stop) stop ;;
    *) echo "usage: $0 start|stop" >&2; exit 2 ;;
esac
