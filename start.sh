#!/bin/bash
# Starts Serf on this machine: the SQL Server stand-in, a local SMTP server, fastcgi-mono-server4 and nginx,
# all on 127.0.0.1, and stays in the foreground until Ctrl-C (or SIGTERM), which stops them all.
# Settings (environment): SERF_RUN (run folder, default ./run), SERF_WEB_PORT (8080), SERF_FASTCGI_PORT (9000),
# SERF_SQL_PORT (14330), SERF_SMTP_PORT (2525).
# The run folder holds a copy of site/ (with its Serf.config pointed at these ports and folders), the
# database, and the logs; the database stays there from one start to the next (a new run folder starts afresh).
set -euo pipefail

ROOT="$(cd "$(dirname "$0")" && pwd)"
RUN="${SERF_RUN:-$ROOT/run}"
WEB_PORT="${SERF_WEB_PORT:-8080}"
FASTCGI_PORT="${SERF_FASTCGI_PORT:-9000}"
SQL_PORT="${SERF_SQL_PORT:-14330}"
SMTP_PORT="${SERF_SMTP_PORT:-2525}"
SQLSERVER_DLL="$ROOT/stubs/SqlServer/bin/Debug/net10.0/SqlServerStandIn.dll"

# Build what is missing (./test.sh builds both every time).
[ -f "$ROOT/site/bin/Serf.dll" ] || dotnet build "$ROOT/Serf.csproj"
[ -f "$SQLSERVER_DLL" ] || dotnet build "$ROOT/stubs/SqlServer"

mkdir -p "$RUN"
RUN="$(cd "$RUN" && pwd)"
SITE="$RUN/site"
LOGS="$RUN/logs"
mkdir -p "$SITE" "$LOGS" "$RUN/nginx/temp"
cp -r "$ROOT/site/." "$SITE/"

# Point the copy's Serf.config at this run: each setting's line is replaced, or added if missing.
set_setting() {
	SETTING_VALUE="$2" awk -v name="$1" '
		BEGIN { value = ENVIRON["SETTING_VALUE"] }
		$0 ~ "^[ \t]*" name "[ \t]*=" { print name " = " value; done = 1; next }
		{ print }
		END { if (!done) print name " = " value }' "$SITE/Serf.config" > "$SITE/Serf.config.new"
	mv "$SITE/Serf.config.new" "$SITE/Serf.config"
}
touch "$SITE/Serf.config"
sed -i "s|http://127.0.0.1:8080|http://127.0.0.1:$WEB_PORT|g" "$SITE/Serf.config"
set_setting sSqlConnectionString "server=127.0.0.1,$SQL_PORT;uid=sa;pwd=;database=Serf;Encrypt=false"
set_setting sSmtpServer "127.0.0.1"
set_setting sMyIPAddress "http://127.0.0.1:$WEB_PORT"
set_setting sSerfDirectory "$SITE/"
# The files send mail through SmtpClient(sSmtpServer), which takes its port from web.config's mailSettings.
sed -i "s/<network host=\"127.0.0.1\" port=\"[0-9]*\"/<network host=\"127.0.0.1\" port=\"$SMTP_PORT\"/" "$SITE/web.config"

PIDS=()
stop() {
	trap - EXIT INT TERM
	for pid in "${PIDS[@]}"; do kill "$pid" 2>/dev/null || true; done
	wait 2>/dev/null || true
}
trap stop EXIT
trap 'exit 0' INT TERM

# Fails with the log of what did not start.
fail() { echo "start.sh: $1 did not start; its log:" >&2; tail -n 40 "$2" >&2; exit 1; }

# waits until a TCP port on 127.0.0.1 accepts connections
wait_port() {
	for _ in $(seq 1 300); do
		(exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0
		kill -0 "${PIDS[-1]}" 2>/dev/null || return 1
		sleep 0.2
	done
	return 1
}

for port in "$SQL_PORT" "$SMTP_PORT" "$FASTCGI_PORT" "$WEB_PORT"; do
	if (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then echo "start.sh: port $port is in use" >&2; exit 1; fi
done

# The SQL Server stand-in: TDS on SQL_PORT, one SQLite database file in the run folder.
dotnet "$SQLSERVER_DLL" "$SQL_PORT" "$RUN/Serf.db" > "$LOGS/sqlserver.log" 2>&1 &
PIDS+=($!)
wait_port "$SQL_PORT" || fail "the SQL Server stand-in" "$LOGS/sqlserver.log"

# Mail: a local SMTP server that prints every message to its log (unbuffered, so each message is there at once).
/usr/bin/python3 -u -m aiosmtpd -n -l "127.0.0.1:$SMTP_PORT" > "$LOGS/smtp.log" 2>&1 &
PIDS+=($!)
wait_port "$SMTP_PORT" || fail "the SMTP server" "$LOGS/smtp.log"

# The application: fastcgi-mono-server4 on FASTCGI_PORT.
MONO_IOMAP=all fastcgi-mono-server4 "/applications=/:$SITE/" "/socket=tcp:127.0.0.1:$FASTCGI_PORT" \
	> "$LOGS/fastcgi.log" 2>&1 &
PIDS+=($!)
wait_port "$FASTCGI_PORT" || fail "fastcgi-mono-server4" "$LOGS/fastcgi.log"

# The web server: nginx as this user's process, every request passed to the application.
cat > "$RUN/nginx/nginx.conf" <<EOF
daemon off;
user $(id -un);
worker_processes 1;
pid $RUN/nginx/nginx.pid;
error_log $LOGS/nginx-error.log;
events { worker_connections 256; }
http {
	include /etc/nginx/mime.types;
	access_log $LOGS/nginx-access.log;
	client_body_temp_path $RUN/nginx/temp/body;
	fastcgi_temp_path $RUN/nginx/temp/fastcgi;
	proxy_temp_path $RUN/nginx/temp/proxy;
	scgi_temp_path $RUN/nginx/temp/scgi;
	uwsgi_temp_path $RUN/nginx/temp/uwsgi;
	client_max_body_size 64m;
	server {
		listen 127.0.0.1:$WEB_PORT;
		root $SITE;
		location / {
			fastcgi_index Default.aspx;
			include /etc/nginx/fastcgi_params;
			fastcgi_param PATH_INFO "";
			fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
			fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
		}
	}
}
EOF
nginx -p "$RUN/nginx" -e "$LOGS/nginx-error.log" -c "$RUN/nginx/nginx.conf" > "$LOGS/nginx.log" 2>&1 &
PIDS+=($!)
wait_port "$WEB_PORT" || fail "nginx" "$LOGS/nginx-error.log"

# Waits until the application answers (its first request compiles Global.asax).
for _ in $(seq 1 300); do
	code="$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$WEB_PORT/Serf.config" || true)"
	[ "$code" = 200 ] && break
	sleep 0.5
done
[ "$code" = 200 ] || fail "the application" "$LOGS/fastcgi.log"

echo "Serf is running at http://127.0.0.1:$WEB_PORT/Default.aspx (run folder $RUN; Ctrl-C stops it)"
wait
