#!/usr/bin/env bash
# Installs what is missing, builds the solution and runs every test assembly under Mono.
# Ends with the line "N passed, N failed"; exits non-zero on any failure.
set -eu
cd "$(dirname "$0")"
ROOT=$(pwd)

# Debian packages the build and the tests need.
PACKAGES="mono-complete libgdiplus fonts-dejavu-core openssl slapd ldap-utils softhsm2 opensc gcc libc6-dev libssl-dev libp11-kit-dev"
missing=""
for p in $PACKAGES; do
  dpkg-query -W -f='${Status}' "$p" 2>/dev/null | grep -q "install ok installed" || missing="$missing $p"
done
if [ -n "$missing" ]; then
  SUDO=""; [ "$(id -u)" = 0 ] || SUDO=sudo
  $SUDO apt-get update -qq
  # slapd is only a program for the tests: no system service is configured or started.
  echo "slapd slapd/no_configuration boolean true" | $SUDO debconf-set-selections
  RUNLEVEL=1 DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y -qq --no-install-recommends $missing >/dev/null
fi

dotnet build BackEnd.sln -c Debug -nologo -v q

# Stand-ins that need a build step of their own (stubs/*/build.sh) are built next.
for b in stubs/*/build.sh; do
  [ -f "$b" ] && bash "$b"
done

export MONO_IOMAP=all
RUNNER=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
# The tests run with a HOME of their own: Mono keeps user settings and certificate stores there.
RESULTS=$(mktemp -d)
mkdir "$RESULTS/home"
status=0
for dll in tests/*/bin/Debug/net48/*.Tests.dll; do
  name=$(basename "$dll" .dll)
  # LD_LIBRARY_PATH: where dlopen finds the e-CPS card stand-in's cps3_pkcs11_w32.dll (stubs/ecps).
  # A test assembly that has not finished in 20 minutes is stopped and counts as failed.
  HOME="$RESULTS/home" LD_LIBRARY_PATH="$ROOT/stubs/ecps${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}" timeout 1200 mono "$RUNNER" "$ROOT/$dll" -noshadow -parallel none -xml "$RESULTS/$name.xml" </dev/null || status=1
done
passed=0; failed=0
for x in "$RESULTS"/*.xml; do
  [ -f "$x" ] || continue
  p=$(grep -o '<assembly [^>]*' "$x" | grep -o ' passed="[0-9]*"' | grep -o '[0-9]*' || echo 0)
  f=$(grep -o '<assembly [^>]*' "$x" | grep -o ' failed="[0-9]*"' | grep -o '[0-9]*' || echo 0)
  e=$(grep -o '<assembly [^>]*' "$x" | grep -o ' errors="[0-9]*"' | grep -o '[0-9]*' || echo 0)
  passed=$((passed + p)); failed=$((failed + f + e))
done
rm -rf "$RESULTS"
echo "$passed passed, $failed failed"
[ "$status" = 0 ] && [ "$failed" = 0 ] && [ "$passed" -gt 0 ]
