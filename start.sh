#!/usr/bin/env bash
# Builds the page and serves it at http://127.0.0.1:8080/ through nginx and Mono's FastCGI server, on MariaDB.
set -eu
root=$(cd "$(dirname "$0")" && pwd)
web=$root/src/POSSoftwareSource/Desktop.WebApplication
run=$root/.run
mkdir -p "$run"
for pid in "$run"/*.pid; do
    [ -f "$pid" ] && kill "$(cat "$pid")" 2>/dev/null || true
    rm -f "$pid"
done

dotnet build "$web" -nologo -v q

service mariadb start
mysql -e "CREATE DATABASE IF NOT EXISTS pos; CREATE USER IF NOT EXISTS 'pos'@'localhost' IDENTIFIED BY 'pos'; GRANT ALL ON pos.* TO 'pos'@'localhost';"
[ -n "$(mysql -N pos -e "SHOW TABLES LIKE 'otherincometype'")" ] || mysql pos < "$root/src/POSSoftwareSource/Database/pos.sql"

fastcgi-mono-server4 /applications=/:"$web" /socket=tcp:127.0.0.1:9000 > "$run/mono.log" 2>&1 &
echo $! > "$run/mono.pid"
sleep 1
nginx -p "$root" -c nginx.conf

url=http://127.0.0.1:8080/Temp/PreferencesOtherIncome/addotherincome.aspx?add=1
for try in $(seq 60); do
    if curl -sf "$url" > /dev/null; then echo "Serving $url"; exit 0; fi
    sleep 1
done
echo "The page did not answer: see $run/mono.log" >&2
exit 1
