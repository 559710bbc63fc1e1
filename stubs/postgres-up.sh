#!/usr/bin/env bash
# Part of the SQL Server stand-in: brings up PostgreSQL for the Deposit code.
# Installs PostgreSQL if missing, starts it on localhost:5432, recreates role deposit (password deposit)
# and database $DEPOSIT_DB (default deposit), then loads stubs/tsql.sql and db/schema.sql (if present).
# Safe to run again; works from any directory.
set -euo pipefail

HERE="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
ROOT="$(cd "$HERE/.." && pwd)"
DB="${DEPOSIT_DB:-deposit}"
PORT=5432
FALLBACK_DATA="${PG_STANDIN_DATA:-/var/lib/postgresql/standin}"

fail() { echo "postgres-up: $*" >&2; exit 1; }

as_postgres() {
    if [ "$(id -un)" = postgres ]; then "$@"
    elif [ "$(id -u)" = 0 ] && command -v runuser >/dev/null; then runuser -u postgres -- "$@"
    elif [ "$(id -u)" = 0 ]; then su postgres -s /bin/bash -c "$(printf '%q ' "$@")"
    else sudo -n -u postgres "$@"
    fi
}

pg_bin() { ls -d /usr/lib/postgresql/*/bin 2>/dev/null | sort -V | tail -n 1; }

# 1. install
if ! command -v pg_ctlcluster >/dev/null && [ -z "$(pg_bin)" ]; then
    export DEBIAN_FRONTEND=noninteractive
    apt-get install -y -qq postgresql >/dev/null 2>&1 \
        || { apt-get update -qq >/dev/null 2>&1 && apt-get install -y -qq postgresql >/dev/null 2>&1; } \
        || fail "could not install postgresql"
fi

# 2. start
ready() { "$(command -v pg_isready || echo "$(pg_bin)/pg_isready")" -q -h localhost -p "$PORT" >/dev/null 2>&1; }
if ! ready; then
    cluster=""
    if command -v pg_lsclusters >/dev/null; then
        cluster="$(pg_lsclusters -h 2>/dev/null | awk -v p="$PORT" '$3 == p {print $1 " " $2; exit}')"
        [ -n "$cluster" ] || cluster="$(pg_lsclusters -h 2>/dev/null | awk '{print $1 " " $2; exit}')"
    fi
    if [ -n "$cluster" ]; then
        # shellcheck disable=SC2086
        pg_ctlcluster $cluster start >/dev/null 2>&1 || ready || fail "could not start cluster $cluster"
    else
        bin="$(pg_bin)"
        [ -n "$bin" ] || fail "no PostgreSQL binaries found"
        mkdir -p "$FALLBACK_DATA" && chown postgres: "$FALLBACK_DATA" 2>/dev/null || true
        if [ ! -f "$FALLBACK_DATA/PG_VERSION" ]; then
            as_postgres "$bin/initdb" -D "$FALLBACK_DATA" -U postgres --auth-local=peer --auth-host=scram-sha-256 \
                >/dev/null || fail "initdb failed"
        fi
        as_postgres "$bin/pg_ctl" -D "$FALLBACK_DATA" -l "$FALLBACK_DATA/server.log" \
            -o "-p $PORT -k /tmp -c listen_addresses=localhost" start >/dev/null || fail "pg_ctl start failed"
    fi
fi
for _ in $(seq 1 60); do ready && break; sleep 0.5; done
ready || fail "PostgreSQL does not accept connections on localhost:$PORT"

# 3. role and database
psql_admin() {
    if [ -S /var/run/postgresql/.s.PGSQL.$PORT ]; then as_postgres psql -q -X -v ON_ERROR_STOP=1 -p "$PORT" -d postgres "$@"
    else as_postgres psql -q -X -v ON_ERROR_STOP=1 -h /tmp -p "$PORT" -d postgres "$@"
    fi
}
psql_admin >/dev/null <<SQL || fail "could not create role/database"
SET client_min_messages = warning;
DO \$\$ BEGIN
    IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = 'deposit') THEN
        CREATE ROLE deposit LOGIN SUPERUSER PASSWORD 'deposit';
    ELSE
        ALTER ROLE deposit LOGIN SUPERUSER PASSWORD 'deposit';
    END IF;
END \$\$;
DROP DATABASE IF EXISTS "$DB" WITH (FORCE);
CREATE DATABASE "$DB" OWNER deposit;
SQL

# 4. load the stand-in helpers and the schema over TCP as deposit
load() {
    PGPASSWORD=deposit PGOPTIONS="-c client_min_messages=warning" \
        psql -q -X -v ON_ERROR_STOP=1 -h localhost -p "$PORT" -U deposit -d "$DB" -f "$1" >/dev/null \
        || fail "loading $1 failed"
}
load "$HERE/tsql.sql"
if [ -f "$ROOT/db/schema.sql" ]; then load "$ROOT/db/schema.sql"; fi
