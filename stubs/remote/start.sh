#!/usr/bin/env bash
# Usage: start.sh ROOT PORT
# Starts nginx serving the folder ROOT on 127.0.0.1:PORT as the launcher's remote. Its config, pid,
# temp and log files go to a scratch folder for that port; stop.sh PORT stops it.
set -euo pipefail
root=$(cd "$1" && pwd)
port=$2
here=$(cd "$(dirname "$0")" && pwd)
scratch="${TMPDIR:-/tmp}/launcher-remote-$port"
mkdir -p "$scratch"
# Started as root, the workers stay root so they can read any ROOT.
user=""
if [ "$(id -u)" = "0" ]; then user="user root;"; fi
sed -e "s#@ROOT@#$root#g" -e "s#@PORT@#$port#g" -e "s#@SCRATCH@#$scratch#g" -e "s#@USER@#$user#g" \
    "$here/nginx.conf" > "$scratch/nginx.conf"
nginx=$(command -v nginx || echo /usr/sbin/nginx)
"$nginx" -p "$scratch" -e "$scratch/error.log" -c "$scratch/nginx.conf"
