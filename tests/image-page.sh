#!/usr/bin/env bash
# Builds and starts the site as start.sh does, in a scratch directory, and checks the image page over HTTP.
start=$(cd "$(dirname "$0")/.." && pwd)/start.sh
scratch=$(mktemp -d)
export TMPDIR=$scratch
trap 'kill $(cat "$scratch"/crwp/*.pid); rm -rf "$scratch"' EXIT
cd "$scratch" && bash "$start" > start.log 2>&1 || { cat start.log; exit 1; }
dir='C:\WINDOWS\Temp\cr_tmp_image__127.0.0.18080\'
page=http://127.0.0.1:8080/CrystalImageHandler.aspx
passed=0 failed=0
check() { if "${@:2}"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAILED: $1"; fi; }

head -c 3000 /dev/urandom > "${dir}a.png"
head -c 5000 /dev/urandom > "${dir}b.gif"
mkdir x && echo other > x/a.png
curl -s "$page?dynamicimage=a.png" -o got.a && curl -s "$page?dynamicimage=b.gif" -o got.b
check "images come back byte for byte" eval 'cmp -s got.a "${dir}a.png" && cmp -s got.b "${dir}b.gif"'
curl -s "$page?dynamicimage=../x/a.png" -o got.up
check "directory parts are stripped" cmp -s got.up "${dir}a.png"
check "no dynamicimage sends an empty 200" test "$(curl -s -w '%{http_code} %{size_download}' -o /dev/null "$page")" = "200 0"

echo "$passed passed, $failed failed"
[ "$failed" = 0 ]
