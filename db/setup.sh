#!/usr/bin/env bash
# Makes this machine ready: Mono, PostgreSQL running, the role "billing" and the database $1
# with db/schema.sql loaded anew (and db/sample.sql when $2 is "sample"). Can be run again.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null; then
  apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete
fi
pg_ctlcluster 15 main start 2>/dev/null || pg_lsclusters | grep -q online
psql_admin() { su postgres -c "psql -v ON_ERROR_STOP=1 -qtAc \"$1\""; }
[ -n "$(psql_admin "select 1 from pg_roles where rolname = 'billing'")" ] || psql_admin "create role billing login password 'billing'"
[ -n "$(psql_admin "select 1 from pg_database where datname = '$1'")" ] || psql_admin "create database $1 owner billing"
export PGPASSWORD=billing PGOPTIONS='--client-min-messages=warning'
psql -q -v ON_ERROR_STOP=1 -h localhost -U billing -d "$1" -f schema.sql
if [ "${2:-}" = sample ]; then psql -q -v ON_ERROR_STOP=1 -h localhost -U billing -d "$1" -f sample.sql; fi
