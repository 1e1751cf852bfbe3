#!/usr/bin/env bash
# Builds, then starts the gateway, the back-end API (both under fastcgi-mono-server4 behind nginx) and the
# stand-ins of stubs/. Ports and the data file come from the environment; Ctrl-C stops all that it started.
set -euo pipefail
ROOT=$(cd "$(dirname "$0")" && pwd)
GATEWAY_PORT=${GATEWAY_PORT:-8080}
API_PORT=${API_PORT:-8081}
STUB_PORT=${STUB_PORT:-8090}
SFTP_PORT=${SFTP_PORT:-8022}
SMTP_PORT=${SMTP_PORT:-8025}
FTP_PORT=${FTP_PORT:-8021}
RUN=${VALVIZA_RUN:-$ROOT/run}
export VALVIZA_DB=${VALVIZA_DB:-$ROOT/data/valviza.db}
export MONO_IOMAP=all
mkdir -p "$RUN/tmp" "$RUN/logs" "$RUN/downloads" "$(dirname "$VALVIZA_DB")" "$RUN/mail" "$RUN/sftp" "$RUN/ssh" "$RUN/files"/{slip,slipstore,sign,signature,pdf,images}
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
  <add key="DiagnosticReportsFolder" value="$RUN/DiagnosticReports" />
  <add key="PdfPath" value="$RUN/downloads/" />
  <add key="Warehouse_XGuide" value="$RUN/downloads/" />
  <add key="EmailHost" value="127.0.0.1" />
  <add key="EmailPort" value="$SMTP_PORT" />
  <add key="SftpHost" value="127.0.0.1" />
  <add key="SftpPort" value="$SFTP_PORT" />
  <add key="SftpUser" value="$(id -un)" />
  <add key="SftpKeyFile" value="$RUN/ssh/client_key" />
  <add key="SftpFolder" value="$RUN/sftp" />
  <add key="slipSignatureFilePath" value="$RUN/files/slip/" />
  <add key="slipSignatureFilePath_Store" value="$RUN/files/slipstore/" />
  <add key="signPath" value="$RUN/files/sign/" />
  <add key="signaturePath" value="$RUN/files/signature/" />
  <add key="pdfGeneration" value="$RUN/files/pdf/" />
  <add key="ProductImagesLocation" value="$RUN/files/images/" />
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
  cat > "$RUN/www/$app/mail.config" <<XML
<smtp deliveryMethod="SpecifiedPickupDirectory" from="noreply@valviza.example">
  <specifiedPickupDirectory pickupDirectoryLocation="$RUN/mail" />
</smtp>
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

# the SFTP server (OpenSSH's sftp subsystem) on SFTP_PORT: files land under $RUN/sftp, the programs sign in with client_key
[ -f "$RUN/ssh/host_key" ] || ssh-keygen -q -t ed25519 -N '' -f "$RUN/ssh/host_key"
[ -f "$RUN/ssh/client_key" ] || ssh-keygen -q -t ed25519 -N '' -f "$RUN/ssh/client_key"
cp "$RUN/ssh/client_key.pub" "$RUN/ssh/authorized_keys"
cat > "$RUN/ssh/sshd_config" <<CONF
ListenAddress 127.0.0.1
Port $SFTP_PORT
HostKey $RUN/ssh/host_key
PidFile $RUN/ssh/sshd.pid
AuthorizedKeysFile $RUN/ssh/authorized_keys
AllowUsers $(id -un)
PermitRootLogin prohibit-password
PasswordAuthentication no
KbdInteractiveAuthentication no
UsePAM no
StrictModes no
ForceCommand internal-sftp
Subsystem sftp internal-sftp
CONF
mkdir -p /run/sshd 2>/dev/null || true

trap 'trap - INT TERM EXIT; kill 0 2>/dev/null' INT TERM EXIT
rm -f "$RUN/gateway.sock" "$RUN/api.sock"
python3 "$ROOT/stubs/stubs.py" "$STUB_PORT" "$RUN/stubs-data.json" &
python3 "$ROOT/stubs/smtp.py" "$SMTP_PORT" "$RUN/mail" &
/usr/sbin/sshd -D -e -f "$RUN/ssh/sshd_config" 2>"$RUN/logs/sshd.log" &
# the label FTP server (Debian's python3-pyftpdlib) serves $RUN/labels/ftp
/usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p "$FTP_PORT" -d "$RUN/labels/ftp" -u valviza -P valviza-ftp >"$RUN/logs/ftp.out" 2>&1 &
fastcgi-mono-server4 /applications=/:"$RUN/www/ValviZa" /socket=unix:"$RUN/gateway.sock" >"$RUN/logs/gateway.out" 2>&1 &
fastcgi-mono-server4 /applications=/:"$RUN/www/ValviZa.Api" /socket=unix:"$RUN/api.sock" >"$RUN/logs/api.out" 2>&1 &
nginx -c "$RUN/nginx.conf" -p "$RUN" -g 'daemon off;' &
echo "gateway http://127.0.0.1:$GATEWAY_PORT/  back-end API http://127.0.0.1:$API_PORT/  stand-ins $STUB/ SFTP 127.0.0.1:$SFTP_PORT SMTP 127.0.0.1:$SMTP_PORT"
wait
