#!/bin/bash
# Serves the example site at http://localhost:PORT/ (8080 by default) through nginx and
# fastcgi-mono-server4, on 127.0.0.1 only. Build ExampleMedia.csproj first: it fills bin/.
set -e
cd "$(dirname "$0")"
PORT=${1:-8080}
FASTCGI_PORT=$((PORT + 1000))
mkdir -p run
sed -e "s|8080|$PORT|; s|9080|$FASTCGI_PORT|; s|SITE_DIR|$PWD|" nginx.conf > run/nginx.conf
trap exit INT TERM
trap 'kill $(jobs -p) 2>/dev/null' EXIT
fastcgi-mono-server4 /applications=/:"$PWD" /socket=tcp:127.0.0.1:$FASTCGI_PORT &
nginx -p "$PWD/" -c run/nginx.conf &
wait -n
