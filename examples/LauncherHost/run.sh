#!/usr/bin/env bash
# Starts the launcher's remote (nginx on 127.0.0.1, stubs/remote) serving an updater definition and
# its files, then runs the example host through the background launcher update, HOME pointed at a
# scratch folder: an update, a check with nothing to do, a replaced file in use, safe mode, an
# unreachable remote and an unwritable launcher folder.
set -euo pipefail
cd "$(dirname "$0")/../.."
port=${LAUNCHER_REMOTE_PORT:-8765}
scratch=$(mktemp -d)
updater=$scratch/remote/updater
files=$updater/files
home=$scratch/home
root=$home/BravoZo
mkdir -p "$files" "$root/Data"

dotnet build examples/LauncherHost -nologo -v q >/dev/null
bash stubs/remote/start.sh "$scratch/remote" "$port"
trap 'bash stubs/remote/stop.sh "$port"; rm -rf "$scratch"' EXIT

# host HOME SECONDS [URL]: the scene with the remote URL setting, run for at most SECONDS.
host() {
    HOME=$1 dotnet examples/LauncherHost/bin/Debug/net10.0/LauncherHost.dll "${3:-http://127.0.0.1:$port}" "$2"
    sleep 1
}

# publish REL DATE CONTENT: a launcher file on the remote with its write time.
publish() {
    mkdir -p "$(dirname "$files/$1")"
    printf '%s\n' "$3" > "$files/$1"
    touch -d "$2" "$files/$1"
}

# index VERSION [DELETED...]: the updater definition of every published file, plus removed files.
index() {
    local version=$1 sep="" f
    shift
    {
        printf '{"Version":"%s","Entries":[' "$version"
        for f in $(cd "$files" && find . -type f | sort); do
            f=${f#./}
            printf '%s{"Operation":1,"RelativePath":"%s","Attributes":32,"LastWriting":"%s","Size":%s,"Hash":"%s"}' "$sep" "$f" \
                "$(date -u -r "$files/$f" +%Y-%m-%dT%H:%M:%SZ)" "$(stat -c %s "$files/$f")" "$(sha1sum < "$files/$f" | cut -d' ' -f1)"
            sep=","
        done
        for f in "$@"; do
            printf ',{"Operation":2,"RelativePath":"%s","Attributes":32,"LastWriting":"2024-01-01T00:00:00Z","Size":0,"Hash":""}' "$f"
        done
        printf ']}\n'
    } > "$updater/index.json"
}

echo "=== 1. The launcher folder lacks two files and holds an older third and a removed one; a second check finds nothing"
publish launcher.sh "2024-05-01 10:00:00Z" 'echo "launcher.sh v1 started in $(pwd)"'
publish Data/app.cfg "2024-05-01 10:00:00Z" "quality=high"
publish Data/readme.txt "2024-05-01 10:00:00Z" "Welcome to the launcher."
index 1.0 Data/obsolete.txt
printf 'quality=low\n' > "$root/Data/app.cfg"
touch -d "2023-01-01 00:00:00Z" "$root/Data/app.cfg"
printf 'old\n' > "$root/Data/obsolete.txt"
host "$home" 5
ls -l --time-style=+%Y-%m-%dT%H:%M:%S -R "$root" | grep -v '^total'
cat "$root/Logs/debug_report_pregame.txt"

echo "=== 2. A new launcher.sh while the running launcher holds it open"
publish launcher.sh "2024-06-01 10:00:00Z" 'echo "launcher.sh v2 started in $(pwd)"'
index 2.0
flock -s "$root/launcher.sh" sleep 60 &
holder=$!
host "$home" 10
kill "$holder"

echo "=== 3. Safe mode from the settings override: the archive replaces the files, the restart runs ExecutableToRun"
publish launcher.sh "2024-07-01 10:00:00Z" 'echo "launcher.sh v3 started in $(pwd)"'
index 3.0
printf '{"DebugMode":false,"PatcherUpdaterSafeMode":true}\n' > "$updater/settings.json"
printf '{"ArchiveName":"launcher_safemode.zip","ExecutableToRun":"safemode_restart.sh"}\n' > "$updater/safemode.json"
printf 'echo "safemode_restart.sh started in $(pwd)"\n' > "$scratch/safemode_restart.sh"
(cd "$files" && python3 -c 'import os, sys, zipfile
with zipfile.ZipFile(sys.argv[1], "w") as z:
    for f in sys.argv[2:]: z.write(f, os.path.basename(f) if f.startswith("/") else f)' \
    "$updater/launcher_safemode.zip" launcher.sh Data/app.cfg Data/readme.txt "$scratch/safemode_restart.sh")
host "$home" 10
rm "$updater/settings.json"

echo "=== 4. An unreachable remote"
host "$home" 10 "http://127.0.0.1:$((port + 1))"

echo "=== 5. A launcher folder that cannot be written"
mkdir -p "$scratch/home2"
printf 'not a folder\n' > "$scratch/home2/BravoZo"
host "$scratch/home2" 10
