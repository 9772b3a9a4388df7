#!/usr/bin/env bash
# Starts the site on 127.0.0.1: the SQL Server stand-in, fastcgi-mono-server4 and nginx in front of
# it. SITE_PORT sets nginx's port (default 18080); NO_BUILD=1 skips the build. Ctrl-C stops all.
set -u
cd "$(dirname "$0")"
port=${SITE_PORT:-18080}
[ -n "${NO_BUILD:-}" ] || dotnet build ZALVOVEL.slnx -nologo -v q > /dev/null || exit 1
run=$(mktemp -d)
dotnet stubs/SqlServerStandIn/bin/Debug/net10.0/SqlServerStandIn.dll 14330 > "$run/standin.log" 2>&1 &
pids=$!
MONO_IOMAP=all fastcgi-mono-server4 "/applications=/:$PWD/ZALVOVEL.Web/" /socket=tcp:127.0.0.1:19001 > "$run/fastcgi.log" 2>&1 &
pids="$pids $!"
cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
    access_log off;
    client_body_temp_path $run;
    fastcgi_temp_path $run;
    client_max_body_size 10m;
    server {
        listen 127.0.0.1:$port;
        root $PWD/ZALVOVEL.Web;
        location / {
            fastcgi_pass 127.0.0.1:19001;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
nginx -c "$run/nginx.conf" &
pids="$pids $!"
trap 'kill $pids 2>/dev/null' EXIT
trap 'exit 0' INT TERM
echo "ZALVOVEL: http://127.0.0.1:$port/Exhibit/Obretec (logs in $run)"
wait
