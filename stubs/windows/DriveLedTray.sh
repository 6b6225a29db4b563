#!/usr/bin/env bash
# Starts DriveLedTray under Mono with the stand-ins for the parts of Windows it uses: the Run key
# in Mono's registry, and, for the tray, libuxtheme.so and libuser32.so, the Segoe UI font alias,
# the LogicalDisk counters and process name (Launcher) and, without a DISPLAY, Xvfb with trayer as the
# notification area.
# Usage: stubs/windows/DriveLedTray.sh [IsRunOnStart|SetRunOnStart|DeleteRunOnStart]
set -u
here=$(cd "$(dirname "$0")" && pwd)
bin=$here/bin/Debug/net48
exe=$(cd "$here/../.." && pwd)/001_DriveLedTray/src/bin/Debug/net48/DriveLedTray.exe

# Every Windows has this key; Mono's registry starts empty.
mkdir -p "$HOME/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/run"

case "${1:-}" in
    IsRunOnStart|SetRunOnStart|DeleteRunOnStart)
        exec mono "$exe" "$1" ;;
esac

if [ -z "${DISPLAY:-}" ]; then
    n=99
    while [ -e "/tmp/.X11-unix/X$n" ]; do n=$((n + 1)); done
    export DISPLAY=:$n
    # Xvfb started with USR1 ignored sends USR1 to its parent once it is ready for clients; the
    # program, which reads each process's name, starts after Xvfb's own start-up processes end.
    ready=
    trap 'ready=1' USR1
    (trap '' USR1; exec Xvfb "$DISPLAY" -screen 0 1024x768x24 -nolisten tcp) &
    xvfb=$!
    for i in $(seq 100); do [ -n "$ready" ] && break; sleep 0.1; done
    trayer --edge bottom --align right --widthtype request &
    trayer=$!
    trap 'kill $trayer; wait $trayer; kill $xvfb' EXIT
fi

LD_LIBRARY_PATH=$bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH} FONTCONFIG_FILE=$here/fonts.conf "$bin/Launcher" "$bin/Launcher.exe" "$exe" "$@"
