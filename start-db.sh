#!/usr/bin/env bash
# Run as root: installs PostgreSQL if missing, starts it on localhost:5432 and sets up the
# database ExemploMDI, with the password that src/Database.cs holds, and the table pessoa.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v pg_lsclusters >/dev/null || ! ls /usr/lib/postgresql/*/bin/postgres >/dev/null 2>&1; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postgresql
fi
[ -n "$(pg_lsclusters -h)" ] || pg_createcluster "$(ls /usr/lib/postgresql | sort -V | tail -1)" main
read -r version cluster port status _ < <(pg_lsclusters -h | head -1)
[ "$status" = online ] || pg_ctlcluster "$version" "$cluster" start
password=$(sed -n 's/.*string senha = "\(.*\)";/\1/p' src/Database.cs)
sql() { runuser -u postgres -- psql -q -p "$port" -v ON_ERROR_STOP=1 -v password="$password" "$@"; }
sql <<'SQL'
ALTER USER postgres PASSWORD :'password';
SELECT 'CREATE DATABASE "ExemploMDI"' WHERE NOT EXISTS (SELECT FROM pg_database WHERE datname = 'ExemploMDI')\gexec
SQL
sql -d ExemploMDI -c 'CREATE TABLE IF NOT EXISTS pessoa (id serial PRIMARY KEY, nome varchar(100), cidade varchar(100))'
