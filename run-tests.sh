#!/usr/bin/env bash
# Builds the library and its unit tests, starts the stand-ins that the tests need (stubs/: the
# SQL Server stand-in and a Kerberos realm for integrated security), runs all tests and stops
# what it started.
set -e
cd "$(dirname "$0")"
work=$(mktemp -d)
trap 'kill $(cat "$work"/*.pid "$work"/kerberos/*.pid 2>/dev/null) 2>/dev/null || true' EXIT

dotnet build stubs/SqlServer -o "$work/sqlserver"
dotnet "$work/sqlserver/SqlServerStandIn.dll" 1433 "$work/data" &
echo $! > "$work/sqlserver.pid"
bash stubs/kerberos.sh "$work/kerberos"
. "$work/kerberos/env"
for i in $(seq 50); do
    (exec 3<>/dev/tcp/localhost/1433) 2>/dev/null && break
    sleep 0.2
done

dotnet test GARTENIX.TestAutomation.slnx
