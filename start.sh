#!/usr/bin/env bash
# Builds, then starts the gateway, the back-end API (both under fastcgi-mono-server4 behind nginx) and the
# stand-ins of stubs/. Ports and the data file come from the environment; Ctrl-C stops all that it started.
set -euo pipefail
ROOT=$(cd "$(dirname "$0")" && pwd)
GATEWAY_PORT=${GATEWAY_PORT:-8080}
API_PORT=${API_PORT:-8081}
STUB_PORT=${STUB_PORT:-8090}
FTP_PORT=${FTP_PORT:-8021}
RUN=${VALVIZA_RUN:-$ROOT/run}
export VALVIZA_DB=${VALVIZA_DB:-$ROOT/data/valviza.db}
export MONO_IOMAP=all
mkdir -p "$RUN/tmp" "$RUN/logs" "$(dirname "$VALVIZA_DB")"
mkdir -p "$RUN/labels/ftp" "$RUN/labels/local" && cp -rn "$ROOT/stubs/labels/." "$RUN/labels/" # stored shipment labels
[ -n "${SKIP_BUILD:-}" ] || dotnet build "$ROOT/ValviZa.slnx" -nologo -v q

STUB="http://127.0.0.1:$STUB_PORT"
for app in ValviZa ValviZa.Api; do # each run serves links to the web root, beside its own local.config
  rm -rf "$RUN/www/$app" && mkdir -p "$RUN/www/$app" && ln -s "$ROOT/src/$app"/* "$RUN/www/$app/"
  cat > "$RUN/www/$app/local.config" <<XML
<appSettings>
  <add key="LogFolder" value="$RUN/logs/$app" />
  <add key="APIURI" value="http://127.0.0.1:$API_PORT/" />
  <add key="selsanor_masterserviceurl" value="$STUB/master/" />
  <add key="SelsaNor_PartnerServiceUrl" value="$STUB/partner/" />
  <add key="SelsaNor_TransactionServiceUrl" value="$STUB/transaction/" />
  <add key="CellDe_TransactionServiceUrl" value="$STUB/cellde/" />
  <add key="microServiceApiUrl" value="$STUB/vas/" />
  <add key="MCollectServiceUrl" value="$STUB/mcollect/" />
  <add key="AusPostServiceUrl" value="$STUB/auspost/" />
  <add key="IDTServiceUrl" value="$STUB/idt/" />
  <add key="EPICOREServiceUrl" value="$STUB/epicore/" />
  <add key="FTPUrl" value="$RUN/labels/ftp/" />
  <add key="FolderLocation" value="$RUN/labels/local/" />
  <add key="FtpHost" value="127.0.0.1" />
  <add key="FtpPort" value="$FTP_PORT" />
  <add key="FtpUser" value="valviza" />
  <add key="FtpPassword" value="valviza-ftp" />
</appSettings>
XML
done

server() { # port, web root, socket
  cat <<CONF
  server {
    listen 127.0.0.1:$1;
    root $2;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param CONTENT_LENGTH \$fcgi_content_length; # a request without body says 0, as IIS does, so GET body parameters bind to null
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass unix:$3;
    }
  }
CONF
}
cat > "$RUN/nginx.conf" <<CONF
user $(id -un);
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/logs/nginx-error.log;
events { worker_connections 256; }
http {
  access_log off;
  map \$content_length \$fcgi_content_length { '' 0; default \$content_length; }
  client_max_body_size 50m;
  client_body_temp_path $RUN/tmp/body;
  fastcgi_temp_path $RUN/tmp/fastcgi;
  proxy_temp_path $RUN/tmp/proxy;
  uwsgi_temp_path $RUN/tmp/uwsgi;
  scgi_temp_path $RUN/tmp/scgi;
$(server "$GATEWAY_PORT" "$RUN/www/ValviZa" "$RUN/gateway.sock")
$(server "$API_PORT" "$RUN/www/ValviZa.Api" "$RUN/api.sock")
}
CONF

trap 'trap - INT TERM EXIT; kill 0 2>/dev/null' INT TERM EXIT
rm -f "$RUN/gateway.sock" "$RUN/api.sock"
python3 "$ROOT/stubs/stubs.py" "$STUB_PORT" "$RUN/stubs-data.json" &
# the label FTP server (Debian's python3-pyftpdlib) serves $RUN/labels/ftp
/usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p "$FTP_PORT" -d "$RUN/labels/ftp" -u valviza -P valviza-ftp >"$RUN/logs/ftp.out" 2>&1 &
fastcgi-mono-server4 /applications=/:"$RUN/www/ValviZa" /socket=unix:"$RUN/gateway.sock" >"$RUN/logs/gateway.out" 2>&1 &
fastcgi-mono-server4 /applications=/:"$RUN/www/ValviZa.Api" /socket=unix:"$RUN/api.sock" >"$RUN/logs/api.out" 2>&1 &
nginx -c "$RUN/nginx.conf" -p "$RUN" -g 'daemon off;' &
echo "gateway http://127.0.0.1:$GATEWAY_PORT/  back-end API http://127.0.0.1:$API_PORT/  stand-ins $STUB/"
wait
