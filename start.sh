#!/bin/bash
# Builds the sites, then serves them on 127.0.0.1 with nginx in front of fastcgi-mono-server4:
# the Manager at /, the REST handler at /rest and the library examples at /examples (each where
# its folder exists). PORT (default 8080) is nginx's port; the FastCGI server listens on PORT+1.
# WEB_ROOT overrides the Manager's folder. Ctrl-C ends both.
set -e
cd "$(dirname "$0")"
ROOT="$PWD"
PORT="${PORT:-8080}"
WEB_ROOT="${WEB_ROOT:-$ROOT/web}"
FCGI_PORT="${FCGI_PORT:-$((PORT + 1))}"
export MONO_IOMAP="${MONO_IOMAP-all}"

if [ "$SKIP_BUILD" != "1" ]; then
    for project in web/Manager.csproj rest/Rest.Web.csproj examples/Examples.csproj; do
        [ -f "$project" ] && dotnet build "$project" -nologo -v q
    done
fi

apps="/:$WEB_ROOT"
[ -d rest ] && apps="$apps,/rest:$ROOT/rest"
[ -d examples ] && apps="$apps,/examples:$ROOT/examples"

RUN="$ROOT/.run/$PORT"
mkdir -p "$RUN/logs" "$RUN/tmp"
cat > "$RUN/nginx.conf" <<CONF
daemon off;
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/logs/error.log;
events { worker_connections 64; }
http {
    access_log $RUN/logs/access.log;
    client_body_temp_path $RUN/tmp/body;
    fastcgi_temp_path $RUN/tmp/fastcgi;
    proxy_temp_path $RUN/tmp/proxy;
    uwsgi_temp_path $RUN/tmp/uwsgi;
    scgi_temp_path $RUN/tmp/scgi;
    server {
        listen 127.0.0.1:$PORT;
        root $WEB_ROOT;
        location / {
            fastcgi_pass 127.0.0.1:$FCGI_PORT;
            include /etc/nginx/fastcgi_params;
            # The Host header as the client sent it, with its port, for the redirects the sites write.
            fastcgi_param HTTP_HOST \$http_host;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF

fastcgi-mono-server4 /socket=tcp:127.0.0.1:$FCGI_PORT /applications=$apps /printlog=False > "$RUN/logs/fastcgi.log" 2>&1 &
FCGI_PID=$!
nginx -c "$RUN/nginx.conf" -p "$RUN" &
NGINX_PID=$!
trap 'kill $NGINX_PID $FCGI_PID 2>/dev/null; wait' INT TERM EXIT
echo "Serving http://127.0.0.1:$PORT/"
wait -n $NGINX_PID $FCGI_PID
