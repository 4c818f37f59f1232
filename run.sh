#!/usr/bin/env bash
# bash run.sh build | test | serve
set -euo pipefail
cd "$(dirname "$0")"

build() {
    dotnet run --project stubs/ScriptSharp -- nexus/Scripts/Minions src
}

serve() {
    [ -d node_modules ] || npm install --no-audit --no-fund
    python3 -m http.server 80 --bind 127.0.0.1 >/dev/null 2>&1 &
    SERVER=$!
    for _ in $(seq 50); do curl -s -o /dev/null http://localhost/ && return; sleep 0.1; done
    echo "the web server did not start" >&2
    exit 1
}

case "${1:-}" in
build)
    build
    ;;
test)
    build
    serve
    profile=$(mktemp -d)
    trap 'kill $SERVER; rm -rf "$profile"' EXIT
    chromium --headless --no-sandbox --disable-gpu --disable-quic --no-first-run \
        --disable-background-networking --disable-component-update --disable-sync \
        --user-data-dir="$profile" --host-resolver-rules="MAP * ~NOTFOUND, EXCLUDE localhost" \
        --virtual-time-budget=30000 --dump-dom http://localhost/nexus/Scripts/MinionLib.test.html 2>/dev/null \
        | python3 -c '
import html, re, sys
m = re.search(r"<pre id=\"report\">(.*?)</pre>", sys.stdin.read(), re.S)
report = html.unescape(m.group(1)) if m else "no report: the test page did not finish"
print(report)
sys.exit(0 if re.search(r"^\d+ passed, 0 failed$", report, re.M) else 1)'
    ;;
serve)
    build
    serve
    echo "serving on http://localhost (Ctrl+C stops)"
    wait $SERVER
    ;;
*)
    echo "usage: bash run.sh build|test|serve" >&2
    exit 2
    ;;
esac
