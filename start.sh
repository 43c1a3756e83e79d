#!/bin/bash
# 启动网站：fastcgi-mono-server4 运行 src/，nginx 在 127.0.0.1:$PORT（默认 8080）上把请求交给它
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-$((PORT + 1))}
RUN=$(mktemp -d)
sed -e "s|@PORT@|$PORT|; s|@FCGI_PORT@|$FCGI_PORT|; s|@SITE@|$PWD/src|; s|@RUN@|$RUN|g" nginx.conf > "$RUN/nginx.conf"
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:$FCGI_PORT &
trap 'kill $!; rm -rf "$RUN"' EXIT
nginx -c "$RUN/nginx.conf"
