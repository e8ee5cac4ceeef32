#!/usr/bin/env bash
# Starts what the examples and tests need, skipping what already runs: MariaDB, the database and
# user "ixmevia" with the Ixmevia example's schema, then the SQL Server stand-in on 127.0.0.1.
# eg: bash stubs/SqlServer/start.sh   (port from SQLSERVER_PORT, default 14330)
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
port=${SQLSERVER_PORT:-14330}

if ! mariadb-admin ping --silent >/dev/null 2>&1; then
    mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
    nohup mariadbd-safe </dev/null >/dev/null 2>&1 &
    for i in $(seq 60); do mariadb-admin ping --silent >/dev/null 2>&1 && break; sleep 1; done
fi
mariadb -uroot <<'SQL'
CREATE DATABASE IF NOT EXISTS ixmevia;
CREATE USER IF NOT EXISTS 'ixmevia'@'localhost' IDENTIFIED BY 'ixmevia';
CREATE USER IF NOT EXISTS 'ixmevia'@'127.0.0.1' IDENTIFIED BY 'ixmevia';
GRANT ALL ON ixmevia.* TO 'ixmevia'@'localhost';
GRANT ALL ON ixmevia.* TO 'ixmevia'@'127.0.0.1';
SQL
mariadb -uroot ixmevia < "$here/../../examples/Ixmevia/schema.sql"

if ! (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
    mkdir -p "$here/bin"
    dotnet build "$here/SqlServer.csproj" -o "$here/bin/out" -nologo -v q >"$here/bin/build.log" || { cat "$here/bin/build.log"; exit 1; }
    nohup dotnet "$here/bin/out/SqlServer.dll" "$port" 127.0.0.1 3306 </dev/null >"$here/bin/sqlserver.log" 2>&1 &
    for i in $(seq 60); do (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.5; done
    (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null || { cat "$here/bin/sqlserver.log"; exit 1; }
fi
