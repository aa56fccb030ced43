#!/usr/bin/env bash
# Builds the program and its tests, starts what the tests talk to (MariaDB and the SQL Server
# stand-in, both on this machine) and runs every test under Xvfb.
set -eu
cd "$(dirname "$0")/.."
dotnet build tests/ExcelDatabaseConverter.Tests.csproj -c Release -nologo -v q

if ! mysqladmin ping --silent 2>/dev/null; then
    mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
    (mysqld_safe --user=mysql > /dev/null 2>&1 &)
    for i in $(seq 60); do mysqladmin ping --silent 2>/dev/null && break; sleep 1; done
fi
mysql -e "CREATE DATABASE IF NOT EXISTS converter_test;
    CREATE USER IF NOT EXISTS 'converter'@'localhost' IDENTIFIED BY 'converter';
    CREATE USER IF NOT EXISTS 'converter'@'127.0.0.1' IDENTIFIED BY 'converter';
    GRANT ALL ON converter_test.* TO 'converter'@'localhost', 'converter'@'127.0.0.1';"

export SQLSERVER_STANDIN_PORT=${SQLSERVER_STANDIN_PORT:-14330}
export SQLSERVER_STANDIN_LOG=$PWD/tests/bin/sqlserver-standin.log
mcs -out:tests/bin/SqlServerStandIn.exe stubs/SqlServer/SqlServerStandIn.cs
mono tests/bin/SqlServerStandIn.exe "$SQLSERVER_STANDIN_PORT" "$SQLSERVER_STANDIN_LOG" &
standin=$!
trap 'kill $standin' EXIT

MONO_IOMAP=all xvfb-run -a mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/bin/Release/net48/ExcelDatabaseConverter.Tests.dll -noshadow
