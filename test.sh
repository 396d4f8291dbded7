#!/usr/bin/env bash
# Builds and runs the tests against a fresh "billing_test" database (installs what is missing).
set -euo pipefail
cd "$(dirname "$0")"
bash db/setup.sh billing_test
dotnet test tests
