#!/usr/bin/env bash
# Builds and starts both sites on 127.0.0.1:$PORT (default 8080): Mono's FastCGI server behind
# nginx, with the data source tg on the SQLite file $TG_DB (default db/tg.db, made from db/tg.sql
# when missing). Stays in the foreground; Ctrl-C or SIGTERM stops both servers.
set -eu
root=$(cd "$(dirname "$0")" && pwd)
port=${PORT:-8080}
db=${TG_DB:-$root/db/tg.db}
run=$(mktemp -d)
pids=
trap 'kill $pids 2>/dev/null; wait; rm -rf "$run"' EXIT
trap 'exit 0' INT TERM

dotnet build -nologo -v q "$root/MobileWebApplication1/MobileWebApplication1.csproj"
dotnet build -nologo -v q "$root/TourGuide/TourGuide.csproj"

# The SQL Server stand-in: the shim of stubs/odbc on Debian's SQLite ODBC driver.
driver=/usr/lib/$(gcc -print-multiarch)/odbc
gcc -shared -fPIC -O2 -I/usr/include/odbc -o "$root/stubs/odbc/tgshim.so" "$root/stubs/odbc/tgshim.c" \
	-Wl,--no-as-needed "$driver/libsqlite3odbc.so" -Wl,-rpath,"$driver" -ldl
[ -f "$db" ] || sqlite3 "$db" < "$root/db/tg.sql" > /dev/null
cat > "$run/odbc.ini" <<EOF
[tg]
Driver = $root/stubs/odbc/tgshim.so
Database = $db
Timeout = 10000
EOF
export ODBCINI=$run/odbc.ini

cat > "$run/nginx.conf" <<EOF
user root;
daemon off;
pid $run/nginx.pid;
error_log stderr;
events {}
http {
	access_log off;
	client_body_temp_path $run;
	fastcgi_temp_path $run;
	client_max_body_size 20m;
	server {
		listen 127.0.0.1:$port;
		location / {
			include /etc/nginx/fastcgi_params;
			fastcgi_param PATH_INFO "";
			fastcgi_param SCRIPT_FILENAME \$fastcgi_script_name;
			fastcgi_pass unix:$run/mono.sock;
		}
	}
}
EOF

fastcgi-mono-server4 /socket=unix:"$run/mono.sock" \
	/applications=/MobileWebApplication1:"$root/MobileWebApplication1/src/",/TourGuide:"$root/TourGuide/src/" &
pids="$pids $!"
nginx -p "$run" -c "$run/nginx.conf" &
pids="$pids $!"
echo "http://127.0.0.1:$port/MobileWebApplication1/MobileWebForm1.aspx"
echo "http://127.0.0.1:$port/TourGuide/selectorpage.aspx"
wait
