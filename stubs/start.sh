#!/bin/bash
# Starts the stand-ins for SQL Server (Brims, MinovioMobile) and the customer's AS400: a private
# PostgreSQL cluster on port 5433 behind stubs/SqlGateway on 5432, reached through psqlODBC as the
# ODBC driver "SQL Server" and the DSN "AS400". Idempotent; run as root.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
pgbin=/usr/lib/postgresql/15/bin
data=/var/lib/postgresql/dock
port=5433

# Debian's own cluster would hold the gateway's port.
pg_lsclusters -h | awk '$3 == 5432 && $4 == "online" { print $1, $2 }' | while read -r ver name; do
    pg_ctlcluster "$ver" "$name" stop
done

if [ ! -d "$data" ]; then
    install -d -o postgres -g postgres "$data"
    su postgres -c "$pgbin/initdb -D $data -A trust -U postgres" >/dev/null
fi
su postgres -c "$pgbin/pg_ctl -D $data status" >/dev/null ||
    su postgres -c "$pgbin/pg_ctl -D $data -o '-p $port' -l $data/server.log -w start" >/dev/null

psql_admin() { psql -h localhost -p "$port" -U postgres -d postgres -v ON_ERROR_STOP=1 -qtA "$@"; }
for role in sa ASUSER; do
    psql_admin -c 'SELECT rolname FROM pg_roles' | grep -qx "$role" || createuser -h localhost -p "$port" -U postgres "$role"
done
for db in brims:sa minoviomobile:sa as400:ASUSER; do
    psql_admin -c 'SELECT datname FROM pg_database' | grep -qx "${db%%:*}" ||
        createdb -h localhost -p "$port" -U postgres -O "${db#*:}" "${db%%:*}"
done

# The gateway, restarted so that a new build is the one that runs.
dotnet build -v q -nologo "$here/SqlGateway/SqlGateway.csproj" >/dev/null
pidfile=/tmp/SqlGateway.pid
if [ -f "$pidfile" ]; then
    pid=$(cat "$pidfile")
    if grep -qs 'SqlGateway.exe' "/proc/$pid/cmdline"; then
        kill "$pid"
        while kill -0 "$pid" 2>/dev/null; do sleep 0.1; done
    fi
fi
nohup mono "$here/SqlGateway/bin/Debug/net48/SqlGateway.exe" 5432 "$port" </dev/null >/tmp/SqlGateway.log 2>&1 &
echo $! >"$pidfile"
for _ in $(seq 50); do pg_isready -q -h localhost -p 5432 && break; sleep 0.2; done

for db in brims:sa minoviomobile:sa as400:ASUSER; do
    PGOPTIONS=--client-min-messages=warning psql -h localhost -p 5432 -U "${db#*:}" -d "${db%%:*}" -v ON_ERROR_STOP=1 -q -f "$here/../sql/${db%%:*}.sql"
done

printf '[SQL Server]\nDescription=psqlODBC standing in for SQL Server and the AS400\nDriver=psqlodbcw.so\n' | odbcinst -i -d -r >/dev/null
printf '[AS400]\nDriver=SQL Server\nServername=localhost\nPort=5432\nDatabase=as400\n' | odbcinst -i -s -l -r >/dev/null

# The host names that the code names point at this machine.
grep -q 'dbhost.example' /etc/hosts || echo '127.0.0.1 dbhost.example frims-data.example' >>/etc/hosts
