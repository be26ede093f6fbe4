#!/usr/bin/env bash
# Starts the launcher's remote (nginx on 127.0.0.1, stubs/remote) serving an updater definition and
# its files, then runs the example host on it with HOME pointed at a scratch folder: the background
# launcher update of that folder, then a check that finds nothing to do.
set -euo pipefail
cd "$(dirname "$0")/../.."
port=${LAUNCHER_REMOTE_PORT:-8765}
scratch=$(mktemp -d)
updater=$scratch/remote/updater
files=$updater/files
root=$scratch/home/BravoZo
mkdir -p "$files" "$root/Data"

dotnet build examples/LauncherHost -nologo -v q >/dev/null
bash stubs/remote/start.sh "$scratch/remote" "$port"
trap 'bash stubs/remote/stop.sh "$port"; rm -rf "$scratch"' EXIT

# publish REL DATE CONTENT: a launcher file on the remote with its write time.
publish() {
    mkdir -p "$(dirname "$files/$1")"
    printf '%s\n' "$3" > "$files/$1"
    touch -d "$2" "$files/$1"
}

publish launcher.sh "2024-05-01 10:00:00Z" 'echo "launcher.sh v1 started in $(pwd)"'
publish Data/app.cfg "2024-05-01 10:00:00Z" "quality=high"

# The updater definition of every published file.
{
    printf '{"Version":"1.0","Entries":['
    sep=""
    for f in launcher.sh Data/app.cfg; do
        printf '%s{"Operation":1,"RelativePath":"%s","Attributes":32,"LastWriting":"%s","Size":%s,"Hash":"%s"}' "$sep" "$f" \
            "$(date -u -r "$files/$f" +%Y-%m-%dT%H:%M:%SZ)" "$(stat -c %s "$files/$f")" "$(sha1sum < "$files/$f" | cut -d' ' -f1)"
        sep=","
    done
    printf ']}\n'
} > "$updater/index.json"

# The launcher folder lacks launcher.sh and holds an older Data/app.cfg.
printf 'quality=low\n' > "$root/Data/app.cfg"
touch -d "2023-01-01 00:00:00Z" "$root/Data/app.cfg"

HOME=$scratch/home dotnet examples/LauncherHost/bin/Debug/net10.0/LauncherHost.dll "http://127.0.0.1:$port" 6
ls -l --time-style=+%Y-%m-%dT%H:%M:%S -R "$root" | grep -v '^total'
