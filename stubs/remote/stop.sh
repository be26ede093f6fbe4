#!/usr/bin/env bash
# Usage: stop.sh PORT
# Stops the nginx that start.sh started for PORT and removes its scratch folder.
set -euo pipefail
scratch="${TMPDIR:-/tmp}/launcher-remote-$1"
nginx=$(command -v nginx || echo /usr/sbin/nginx)
"$nginx" -p "$scratch" -e "$scratch/error.log" -c "$scratch/nginx.conf" -s stop
rm -rf "$scratch"
