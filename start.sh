#!/usr/bin/env bash
# Starts the example host against the "billing" database, loaded anew with db/sample.sql.
set -euo pipefail
cd "$(dirname "$0")"
bash db/setup.sh billing sample
dotnet build example -nologo -v q -clp:"ErrorsOnly;NoSummary"
case "${LANG:-C}" in C|C.*|POSIX) export LANG=en_US.UTF-8 ;; esac
exec mono example/bin/Debug/net48/Example.exe
