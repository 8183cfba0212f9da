#!/usr/bin/env bash
# Stand-in for the e-CPS card: sets up a test professional's card in a softhsm2 token and the
# card's certificates in Mono's CurrentUser\My store, as a card reader middleware would.
#
#   setup.sh DOSSIER [CODE_PORTEUR [NIR]]
#
# DOSSIER gets softhsm2.conf (to be given to the program as SOFTHSM2_CONF) and the token; the
# token holds the data objects CPS_INFO_PS, CPS_NAME_PS and CPS_ACTIVITY_01 in the form that
# IGC_CPS.Get_CPS_SLOTS reads, and the authentication and signing keys and certificates. The
# certificates (issuer C=FR, O=ASIP-SANTE; subject holding the NIR) go with their private keys
# into the CurrentUser\My store of the HOME (or XDG_CONFIG_HOME) this script runs with.
# Defaults: holder code 1234, NIR 899700012345.
set -eu
[ $# -ge 1 ] || { echo "usage: $0 DOSSIER [CODE_PORTEUR [NIR]]" >&2; exit 2; }
mkdir -p "$1"
DOSSIER=$(cd "$1" && pwd)
CODE_PORTEUR=${2:-1234}
NIR=${3:-899700012345}
SOFTHSM2_LIB=${ECPS_SOFTHSM2_LIB:-/usr/lib/softhsm/libsofthsm2.so}

# Le professionnel de test
NOM=MEDECIN-TEST
PRENOM=JEAN
TYPE_CARTE=00          # CPS
PROFESSION=10          # médecin
SPECIALITE=SM26        # qualifié en médecine générale
NOM_STRUCTURE="CABINET MEDECIN-TEST"
ID_STRUCTURE=499700012345001
SECTEUR_ACTIVITE=SA07  # cabinet individuel

# *** Jeton softhsm2 ***
# Une seule carte par dossier : un jeton laissé par une mise en place précédente est retiré.
rm -rf "$DOSSIER/tokens"
mkdir -p "$DOSSIER/tokens"
cat > "$DOSSIER/softhsm2.conf" <<CONF
directories.tokendir = $DOSSIER/tokens
objectstore.backend = file
log.level = ERROR
slots.removable = false
CONF
export SOFTHSM2_CONF="$DOSSIER/softhsm2.conf"
softhsm2-util --init-token --free --label "CPS $NIR" --so-pin 12345678 --pin "$CODE_PORTEUR" >/dev/null

p11() { pkcs11-tool --module "$SOFTHSM2_LIB" --token-label "CPS $NIR" --login --pin "$CODE_PORTEUR" "$@" >/dev/null; }

# *** Objets de données ***
# Chaque objet : une étiquette d'un octet suivie d'un octet de longueur (que Get_CPS_SLOTS
# saute), puis des champs étiquette (0x80, 0x81, ...), longueur sur un octet, contenu.
TMP=$(mktemp -d)
trap 'rm -rf "$TMP"' EXIT
texte() { printf "\\x$(printf %02x "$1")\\x$(printf %02x ${#2})%s" "$2"; }
octets() { local t=$1; shift; printf "\\x$(printf %02x "$t")\\x$(printf %02x $#)"; for o; do printf "\\x$(printf %02x "$o")"; done; }
objet() {
  local label=$1 tag=$2 corps=$3
  { printf "\\x$(printf %02x "$tag")\\x$(printf %02x "$(stat -c %s "$corps")")"; cat "$corps"; } > "$TMP/$label"
  p11 --write-object "$TMP/$label" --type data --label "$label" --application-label "$label"
}
{ octets 128 $((16#$TYPE_CARTE)); texte 129 "$NIR"; octets 130 $PROFESSION; texte 132 "$NOM"; texte 133 "$SPECIALITE"; } > "$TMP/info"
objet CPS_INFO_PS 237 "$TMP/info"
{ octets 128 1; texte 129 "$NOM"; texte 131 "$PRENOM"; texte 132 "$PRENOM"; } > "$TMP/nom"
objet CPS_NAME_PS 228 "$TMP/nom"
{ octets 128 0; texte 132 "$NOM_STRUCTURE"; texte 133 "$ID_STRUCTURE"; texte 134 "$SECTEUR_ACTIVITE"; } > "$TMP/activite"
objet CPS_ACTIVITY_01 238 "$TMP/activite"

# *** Certificats ***
# Une autorité de test de l'IGC Santé, puis les certificats d'authentification
# (digitalSignature) et de signature (nonRepudiation) du professionnel.
cd "$TMP"
openssl req -x509 -newkey rsa:2048 -nodes -keyout ac.key -out ac.crt -days 3650 \
  -subj "/C=FR/O=ASIP-SANTE/OU=IGC-SANTE TEST/CN=TEST AC IGC-SANTE PERSONNES" 2>/dev/null
# Vrai quand l'exposant privé et les parties du CRT ont leur pleine longueur (256 et 128 octets) :
# openssl écrit une partie plus courte sans ses zéros de tête, et Mono ne charge pas la clé.
pleine() {
  openssl rsa -in "$1" -outform DER -traditional 2>/dev/null | openssl asn1parse -inform DER |
    awk -F: '/INTEGER/ { v = $NF; sub(/^(00)+/, "", v); n++; if ((n == 4 && length(v) < 512) || (n > 4 && length(v) < 256)) court = 1 } END { exit court }'
}
certificat() {
  local nom=$1 usage=$2 serie=$3
  until openssl genrsa -out $nom.key 2048 2>/dev/null && pleine $nom.key; do :; done
  openssl req -new -key $nom.key -out $nom.csr \
    -subj "/C=FR/O=$NOM_STRUCTURE/OU=$ID_STRUCTURE/CN=$NIR/SN=$NOM/GN=$PRENOM" 2>/dev/null
  printf "basicConstraints=critical,CA:FALSE\nkeyUsage=critical,%s\n" "$usage" > $nom.ext
  openssl x509 -req -in $nom.csr -CA ac.crt -CAkey ac.key -set_serial $serie -days 1095 \
    -extfile $nom.ext -out $nom.crt 2>/dev/null
  # Mono lit les PKCS#12 en 3DES et MAC SHA-1.
  openssl pkcs12 -export -inkey $nom.key -in $nom.crt -out $nom.pfx -passout pass:ecps \
    -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1
  p11 --write-object $nom.crt --type cert --id $serie --label "$nom"
  p11 --write-object $nom.key --type privkey --id $serie --label "$nom"
  certmgr -add -c My $nom.crt >/dev/null
  certmgr -importKey -c -p ecps My $nom.pfx >/dev/null
}
certificat authentification digitalSignature 01
certificat signature nonRepudiation 02
