#!/usr/bin/env bash
# Installs what the build, the tests and the game need from Debian, and puts ffmpeg/ffprobe on PATH
# under the names the MonoGame content builder looks for. Skips what is already there.
set -e
pkgs=(xvfb xauth libgl1-mesa-dri fonts-dejavu-core fontconfig ffmpeg)
missing=()
for p in "${pkgs[@]}"; do
    dpkg -s "$p" >/dev/null 2>&1 || missing+=("$p")
done
if [ ${#missing[@]} -gt 0 ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends "${missing[@]}"
fi
for t in ffmpeg ffprobe; do
    command -v "mgcb-$t" >/dev/null 2>&1 || ln -sf "/usr/bin/$t" "/usr/local/bin/mgcb-$t"
done
