#!/usr/bin/env bash
# Builds the stand-in for the CPS card library (cpsw32.c) into bin/libcpsw32.so, then copies it,
# with the certificate of the test card's issuer (cpsw32-ac.der), beside every built LibCPS.dll:
# LibCPS.dll.config maps "cpsw32.dll" to libcpsw32.so, which Mono looks for there.
# The test card's RSA key and certificates are made once with openssl, into bin/.
set -eu
cd "$(dirname "$0")"
mkdir -p bin
if [ ! -f bin/carte.der ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -sha1 -days 3650 -keyout bin/ac.key -out bin/ac.pem \
    -subj "/C=FR/O=Autorite de test/OU=Cartes de test" 2>/dev/null
  openssl req -new -newkey rsa:2048 -nodes -keyout bin/carte.key -out bin/carte.csr \
    -subj "/C=FR/O=Cabinet de test/L=PARIS/CN=899700012345/SN=MEDECIN/GN=PAUL" 2>/dev/null
  cat > bin/carte.ext <<'EXT'
basicConstraints=CA:FALSE
keyUsage=critical,digitalSignature,nonRepudiation,keyEncipherment
extendedKeyUsage=clientAuth,emailProtection
subjectKeyIdentifier=hash
authorityKeyIdentifier=keyid
subjectAltName=email:paul.medecin@cabinet.test
EXT
  openssl x509 -req -in bin/carte.csr -CA bin/ac.pem -CAkey bin/ac.key -set_serial 0x1234ABCD -sha1 \
    -days 3650 -extfile bin/carte.ext -outform DER -out bin/carte.der 2>/dev/null
  openssl pkey -in bin/carte.key -outform DER -out bin/carte-cle.der
  openssl x509 -in bin/ac.pem -outform DER -out bin/cpsw32-ac.der
fi
tableau() {
  echo "static const unsigned char $1[] = {"
  od -An -v -tx1 "$2" | sed 's/\([0-9a-f][0-9a-f]\)/0x\1,/g'
  echo "};"
}
{ tableau carte_der bin/carte.der; tableau carte_cle_der bin/carte-cle.der; } > bin/cles.h
gcc -shared -fPIC -O2 -Wall -Wextra -Wno-stringop-truncation -Ibin -o bin/libcpsw32.so cpsw32.c -lcrypto
find ../.. -path ../../stubs -prune -o -path '*/bin/*' -name LibCPS.dll -print | while read -r dll; do
  cp bin/libcpsw32.so bin/cpsw32-ac.der "$(dirname "$dll")/"
done
