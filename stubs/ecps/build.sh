#!/usr/bin/env bash
# Builds the stand-in for the e-CPS card's PKCS#11 library: libcps3_pkcs11_w32.so and its
# copy cps3_pkcs11_w32.dll, the name LibDMP loads. Headers: p11-kit's pkcs11.h (libp11-kit-dev).
set -eu
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -Wall -I/usr/include/p11-kit-1 -o libcps3_pkcs11_w32.so cps3_pkcs11.c -ldl
cp libcps3_pkcs11_w32.so cps3_pkcs11_w32.dll
