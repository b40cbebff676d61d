# Sourced by test.sh and start.sh: installs from Debian's packages what the program, its tests and
# the stand-ins need and this machine lacks (Mono, Xvfb, PostgreSQL, libgdiplus, xdotool).
pakiety="mono-devel xvfb xauth postgresql libgdiplus xdotool"
if ! dpkg -s $pakiety >/dev/null 2>&1; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $pakiety >/dev/null
fi
