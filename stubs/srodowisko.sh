# Sourced by test.sh and start.sh: installs from Debian's packages what the program, its tests and
# the stand-ins need and this machine lacks (Mono, Xvfb, PostgreSQL, libgdiplus, xdotool), builds
# everything and starts the stand-ins, which stop when the caller ends.
pakiety="mono-devel xvfb xauth postgresql libgdiplus xdotool"
if ! dpkg -s $pakiety >/dev/null 2>&1; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $pakiety >/dev/null
fi
dotnet build MINODOR.slnx -nologo -v q
stubs/baza.sh start
trap 'stubs/baza.sh stop' EXIT
