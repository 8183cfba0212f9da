#!/usr/bin/env bash
# Test PKI made with openssl (root, intermediate AC-FACTURATION-TEST, insurer certificates, a CRL
# revoking one of them), put in a fresh slapd database (slapadd) in the folder $1.
set -eu
D=$1; cd "$D"
O=GIE-SESAM-VITALE-TEST
mkdir -p pki ldap-data
cat > pki/ca.cnf <<CNF
[ ca ]
default_ca = ca_test
[ ca_test ]
dir = $D/pki
database = \$dir/index.txt
serial = \$dir/serial
crlnumber = \$dir/crlnumber
new_certs_dir = \$dir
default_md = sha256
default_days = 365
default_crl_days = 30
policy = tout
unique_subject = no
copy_extensions = none
[ tout ]
commonName = supplied
organizationName = supplied
[ racine ]
basicConstraints = critical,CA:true
keyUsage = critical,keyCertSign,cRLSign
[ inter ]
basicConstraints = critical,CA:true,pathlen:0
keyUsage = critical,keyCertSign,cRLSign
[ assureur ]
basicConstraints = CA:false
keyUsage = critical,digitalSignature,nonRepudiation,keyEncipherment
[ sans_chiffrement ]
basicConstraints = CA:false
keyUsage = critical,digitalSignature,nonRepudiation
CNF
touch pki/index.txt; echo 1000 > pki/serial; echo 01 > pki/crlnumber
ca() { openssl ca -batch -config pki/ca.cnf -notext "$@" 2>/dev/null; }
req() { openssl req -new -newkey rsa:2048 -nodes -keyout "pki/$1.key" -subj "/O=$O/CN=$1" -out "pki/$1.csr" 2>/dev/null; }

req AC-RACINE-TEST
ca -selfsign -keyfile pki/AC-RACINE-TEST.key -extensions racine -days 3650 -in pki/AC-RACINE-TEST.csr -out pki/AC-RACINE-TEST.pem
req AC-FACTURATION-TEST
ca -cert pki/AC-RACINE-TEST.pem -keyfile pki/AC-RACINE-TEST.key -extensions inter -days 3650 -in pki/AC-FACTURATION-TEST.csr -out pki/AC-FACTURATION-TEST.pem
signe() { req "$1"; ca -cert pki/AC-FACTURATION-TEST.pem -keyfile pki/AC-FACTURATION-TEST.key -extensions "$2" "${@:3}" -in "pki/$1.csr" -out "pki/$1.pem"; }
signe AMO-TEST assureur
signe AMO-REVOQUE assureur
signe AMO-PERIME assureur -startdate 20200101000000Z -enddate 20210101000000Z
signe AMC-SANS-CHIFFREMENT sans_chiffrement
ca -cert pki/AC-FACTURATION-TEST.pem -keyfile pki/AC-FACTURATION-TEST.key -revoke pki/AMO-REVOQUE.pem
ca -cert pki/AC-FACTURATION-TEST.pem -keyfile pki/AC-FACTURATION-TEST.key -gencrl -out pki/crl.pem

der() { openssl x509 -in "pki/$1.pem" -outform DER | base64 -w0; }
{
  printf 'dn: o=%s\nobjectClass: organization\no: %s\n\n' $O $O
  for c in AC-RACINE-TEST AC-FACTURATION-TEST; do
    printf 'dn: cn=%s,o=%s\nobjectClass: applicationProcess\nobjectClass: pkiCA\ncn: %s\ncACertificate;binary:: %s\n' $c $O $c "$(der $c)"
    [ $c = AC-FACTURATION-TEST ] && printf 'certificateRevocationList;binary:: %s\n' "$(openssl crl -in pki/crl.pem -outform DER | base64 -w0)"
    echo
  done
  for c in AMO-TEST AMO-REVOQUE AMO-PERIME AMC-SANS-CHIFFREMENT; do
    printf 'dn: cn=%s,o=%s\nobjectClass: applicationProcess\nobjectClass: pkiUser\ncn: %s\nuserCertificate;binary:: %s\n\n' $c $O $c "$(der $c)"
  done
} > annuaire.ldif

cat > slapd.conf <<CNF
include /etc/ldap/schema/core.schema
pidfile $D/slapd.pid
modulepath /usr/lib/ldap
moduleload back_mdb
database mdb
suffix "o=$O"
directory $D/ldap-data
maxsize 10485760
CNF
slapadd -q -f slapd.conf -l annuaire.ldif

# The insurer's signed e-mail, with the directory addresses of its certificate and CRL.
P=$2
printf 'Certificat AMO-TEST\r\nSCORX509LDAP:LDAP://127.0.0.1:%s/cn=AMO-TEST,o=%s\r\nSCORX509CRL:LDAP://127.0.0.1:%s/cn=AC-FACTURATION-TEST,o=%s\r\n' $P $O $P $O > corps.txt
openssl smime -sign -signer pki/AMO-TEST.pem -inkey pki/AMO-TEST.key -in corps.txt -out email.eml
