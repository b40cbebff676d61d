#!/bin/bash
# Stand-in for Microsoft SQL Server (Subiekt GT's database), used only here: `start` runs a private
# PostgreSQL cluster on 127.0.0.1:55432 with database `subiekt` (stubs/baza/schemat.sql, dane.sql)
# and the TDS server (stubs/TdsServer) on 127.0.0.1:14330 in front of it; `stop` ends both.
set -eE
dir=/tmp/minodor-baza
root=$(cd "$(dirname "$0")/.." && pwd)
pgbin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
dll=$root/stubs/TdsServer/bin/Debug/net10.0/TdsServer.dll

stop() {
  if [ -f $dir/tds.pid ]; then
    pid=$(cat $dir/tds.pid)
    kill "$pid" 2>/dev/null || true
    while kill -0 "$pid" 2>/dev/null; do sleep 0.1; done
  fi
  if [ -f $dir/data/postmaster.pid ]; then
    (cd / && runuser -u postgres -- "$pgbin/pg_ctl" -D $dir/data -m fast -w stop >/dev/null 2>&1) || true
  fi
  rm -rf $dir
}

start() {
  stop
  trap 'stop; exit 1' ERR  # a failed start leaves nothing running
  mkdir -p $dir && chown postgres: $dir
  cd /
  runuser -u postgres -- "$pgbin/initdb" -D $dir/data -U postgres -A trust -E UTF8 --locale=C >/dev/null
  runuser -u postgres -- "$pgbin/pg_ctl" -D $dir/data -l $dir/postgres.log -w \
    -o "-c listen_addresses=127.0.0.1 -p 55432 -k $dir" start >/dev/null
  psql="$pgbin/psql -h 127.0.0.1 -p 55432 -U postgres -q -v ON_ERROR_STOP=1"
  $psql -d postgres -c "CREATE DATABASE subiekt"
  $psql -d subiekt -f "$root/stubs/baza/schemat.sql" >/dev/null
  $psql -d subiekt -f "$root/stubs/baza/dane.sql" >/dev/null
  [ -f "$dll" ] || dotnet build -nologo -v q "$root/stubs/TdsServer/TdsServer.csproj"
  nohup dotnet "$dll" 14330 "Host=127.0.0.1;Port=55432;Username=postgres;Database=subiekt" \
    </dev/null >$dir/tds.log 2>&1 &
  echo $! >$dir/tds.pid
  for _ in $(seq 150); do
    kill -0 "$(cat $dir/tds.pid)" 2>/dev/null || break
    if (exec 3<>/dev/tcp/127.0.0.1/14330) 2>/dev/null; then return 0; fi
    sleep 0.2
  done
  echo "baza.sh: the TDS server did not start:" >&2
  cat $dir/tds.log >&2
  false
}

case "$1" in
  start) start ;;
  stop) stop ;;
  *) echo "usage: $0 start|stop" >&2; exit 2 ;;
esac
