#!/usr/bin/env bash
# The test command:    bash run.sh test
# The example command: bash run.sh example <visitNo> <empCode>
# Installs what is missing (Debian's mono-complete and mariadb-server), starts MariaDB with the
# database, user and schema of src/Sql, and the SOAP stand-in; builds, runs the tests or the example
# under Mono with stubs/path (nbtstat) on PATH; then stops what it started.
set -euo pipefail
cd "$(dirname "$0")"
root=$PWD
mode=${1:-test}
shift || true

missing=()
for package in mono-complete mariadb-server iproute2; do
    dpkg -s "$package" >/dev/null 2>&1 || missing+=("$package")
done
if [ ${#missing[@]} -gt 0 ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y "${missing[@]}"
fi

started_db=
soap=
cleanup() {
    [ -z "$soap" ] || kill "$soap" 2>/dev/null || true
    [ -z "$started_db" ] || service mariadb stop >/dev/null || true
}
trap cleanup EXIT

if ! mysqladmin ping >/dev/null 2>&1; then
    service mariadb start >/dev/null
    started_db=1
fi
mysql <<'SQL'
CREATE DATABASE IF NOT EXISTS il_common;
CREATE USER IF NOT EXISTS 'il_common'@'127.0.0.1' IDENTIFIED BY 'il_common';
GRANT ALL ON il_common.* TO 'il_common'@'127.0.0.1';
SQL
mysql il_common < src/Sql/HL7_SendMessage.sql

python3 stubs/soap/server.py src/App.config &
soap=$!
port=$(grep -o '127\.0\.0\.1:[0-9]*' src/App.config | cut -d: -f2)
for _ in $(seq 50); do (echo >"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.2; done

export DOTNET_NOLOGO=1 DOTNET_CLI_TELEMETRY_OPTOUT=1 PATH="$root/stubs/path:$PATH"
if [ "$mode" = example ]; then
    dotnet build example/IL.Common.Example.csproj -v q -nologo
    cd example/bin/Debug/net48
    mono IL.Common.Example.exe "$@"
else
    dotnet build tests/IL.Common.Tests.csproj -v q -nologo
    cd tests/bin/Debug/net48
    mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" IL.Common.Tests.dll -noshadow
fi
