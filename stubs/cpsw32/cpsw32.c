/*
 * Stand-in for the CPS card reader and its card library (cpsw32.dll), which LibCPS imports.
 *
 * Built by build.sh into bin/libcpsw32.so; LibCPS.dll.config maps "cpsw32.dll" to that name and
 * Mono finds the file beside LibCPS.dll. Every function imported by LibCPS/src/Main.cs is
 * exported here with the same parameters: a uint16 return code, structures filled in place with
 * the layouts of LibCPS.cs and CPS.cs (ANSI text, one byte per character), buffers whose length
 * is the capacity on entry and the length used on return.
 *
 * One reader holding one test card of a fictitious professional:
 * - a session number is never 0; one session per resource and application name at a time;
 * - the card is in the reader, unless the environment variable CPSW32_CARTE is "absente" when a
 *   session is opened (then every card call answers ABSENCE_CARTE, 0x08); RetraitCarte takes the
 *   card out, IntroductionCarte puts it back;
 * - holder code "1234" (4 digits), unblocking code "12345678" (8 digits): a wrong code answers
 *   RESULTAT_INCORRECT with the tries left in StatusCarte (0x63Cx), the third one blocks the card
 *   (BLOCAGE_CARTE, 0x0A) until RecycleCodePorteur; InformationsPorteur answers CODE_NON_PRESENTE
 *   (0x0B) until the code is presented in the session; ModifCodePorteur and RecycleCodePorteur
 *   read 4 bytes for a holder code and 8 for the unblocking code;
 * - the card's key is an RSA key made by build.sh, with its X.509 certificate (DER) issued by a
 *   test authority (bin/cpsw32-ac.der). Authentications and signatures are RSA (PKCS#1 v1.5
 *   type 1) over the given bytes; the first versions put before them a header telling the kind
 *   (0 plain, 1 speciality, 2 situation) and the card data bound to it, which VerifAuthen and
 *   VerifSign give back in pTypeVerif and pDonneesInt. The "accreditations" these take are
 *   certificates: the card's (public) and its issuer's. Digests are SHA-1 (algorithm 1).
 *   Session keys are 16 bytes, enciphered with the card's public key.
 */
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/utsname.h>
#include <openssl/bn.h>
#include <openssl/core_names.h>
#include <openssl/evp.h>
#include <openssl/param_build.h>
#include <openssl/rand.h>
#include <openssl/rsa.h>
#include <openssl/x509.h>
#include <openssl/x509v3.h>
#include "cles.h" /* carte_der, carte_cle_der: made by build.sh */

#define EXPORT __attribute__((visibility("default")))

/* CodeErreurCPS */
enum { OK = 0x00, SESSION_NON_OUVERTE = 0x03, SESSION_EXISTANTE = 0x04, ABSENCE_CARTE = 0x08,
       BLOCAGE_CARTE = 0x0A, CODE_NON_PRESENTE = 0x0B, RESSOURCES_INSUFFISANTES = 0x0E,
       PARAMETRE_INVALIDE = 0x0F, ERREUR_INTERNE = 0x10, RESULTAT_INCORRECT = 0xFF };
/* EtatCarte, EtatFichierSitPS */
enum { ETAT_INSERTION = 1, ETAT_UTILISATION = 2, ETAT_BLOQUAGE = 3, ETAT_RETRAIT = 4 };
enum { VALIDATION_FICHIER = 1 };
/* Status */
enum { StAPI_RAS = 0x00, StAPI_Algorithme_Inconnu = 0x05, StAPI_ErrFormatCertifCPS = 0x15,
       StAPI_Parametre_Longueur_Incorrect = 0x19 };
/* NumAPI */
enum { CPS_OUVERTURE, CPS_FERMETURE, CPS_INTROCARTE, CPS_RETRAITCARTE, CPS_INFOSCARTE,
       CPS_INFOSPORTEUR, CPS_INFOSPS, CPS_PRESCODE, CPS_CALCAUTHEN, CPS_VERIFAUTHEN, CPS_MODIFCODE,
       CPS_GENEREDEFIAU, CPS_CALCSIGN, CPS_CONDENSEMESS, CPS_VERIFACCRED, CPS_VERIFSIGN,
       CPS_RECYCLECODE, CPS_TESTSESSION, CPS_TESTPRESCARTE, CPS_LECSITPS, CPS_DIRSITPS,
       CPS_INFOSPS2, CPS_CALAUTHENSPE, CPS_CALAUTHSIT, CPS_CONDENSEFIC, CPS_CALSIGNSPE,
       CPS_CALSIGNSIT, CPS_GENECLESESS, CPS_RECEPTCLESES, CPS_CALCAUTHEN2, CPS_CALCSIGN2,
       CPS_VERIFAUT2, CPS_VERIFSIGN2, CPS_LECTX509, CPS_VERIFX509, CPS_INTERX509CPS,
       CPS_GENEALEACPS, CPS_INFOSPOSTE };

#define VERSION_KIT 1
#define VERSION_API 1
#define SW_OK 0x9000
#define SW_CODE_NON_PRESENTE 0x6982
#define SW_BLOQUEE 0x6983
#define ALGO_SHA1 1
#define LG_SHA1 20
#define LG_DEFI 8
#define LG_CLE_SESSION 16
#define LG_RSA 256
#define LG_CHARGE_MAX (LG_RSA - 11)

/* The structures, as LibCPS marshals them (natural alignment, one byte per character). */
typedef struct {
    uint16_t NumVersionAPIs, NumVersionAPI;
    uint8_t NumAPI;
    uint16_t StatusAPI, StatusGestionnaire, StatusInterne, StatusLecteur, StatusCarte;
} CPS_StatusService;

typedef struct {
    char IdEmetteur[11], IdCarteLog[10], CategorieCarte[2], DateEmis[8], DateFinVal[8];
} CPS_InfosCarte;

typedef struct {
    char CodeCivilite[2], NomPatronym[27], NomMarital[27], Prenom1[27], Prenom2[27], Prenom3[27],
         PrenomUsuel[27], CodeLangue1[2], CodeLangue2[2], CodeLangue3[2], CodeLangue4[2];
} CPS_InfosPorteur;

typedef struct {
    char TypeCarte[2], ModeleCarte[8], IdNatPS[31], CodeProfession[2], CodeMetier[2], NomExerc[27],
         SpecQual[2], DiscipPart1[2], DiscipPart2[2], DiscipSpec[2], SitProf[2], AttribComp1[2],
         AttribComp2[2];
} CPS_InfosPS;

typedef struct {
    char TypeCarte[2], ModeleCarte[8], IdNatPS[31], CodeProfession[2], CodeMetier[2], NomExerc[27],
         SpecQual[2], NatureQual[2], Competence_1[2], NatureCompetence_1[2], Competence_2[2],
         NatureCompetence_2[2], DiscipPart1[2], DiscipPart2[2], DiscipSpec[2], SitProf[2],
         AttribComp1[2], AttribComp2[2], AttribComp3[2], AttribComp4[2];
} CPS_InfosPS2;

typedef struct {
    char ModeExerc[2], Statut[2], SpecExerc[2], NatureQual[2], IdStruct[15], StructSectActiv[2],
         StructJurid[2], StructRaisSoc[40], TabPharm[2];
    uint16_t NoLogSit;
    char IdNatPSRemp[31], DateDebSit[8], DateFinSit[8];
} CPS_SituationPS;

typedef struct {
    uint16_t FidSituation[16];
} CPS_Num_ST_PS;

typedef struct {
    char Cert_Version[1], Cert_SerialNumber[64], Cert_Signature[20], Cert_Issuer_Name_Country[4],
         Cert_Issuer_Name_Organisation[64], Cert_Issuer_Name_OrganisationalUnit[64],
         Cert_Validity_NotBefore[13], Cert_Validity_NotAfter[13], Cert_Subject_Country[4],
         Cert_Subject_Organisation[64], Cert_Subject_Struct_Locality[128],
         Cert_Subject_Struct_CommonName[64], Cert_Subject_Struct_OrganisationalUnit[64],
         Cert_Subject_OrganisationalUnit[64], Cert_Subject_Name_CommonName[64],
         Cert_Subject_Name_SurName[64], Cert_Subject_Name_GivenName[64],
         Cert_SubjectPublicKeyInfo_Algorithm[20], Cert_SubjectPublicKeyInfo_PublicKey_Mod[256],
         Cert_SubjectPublicKeyInfo_PublicKey_Exp[3], Cert_Ext_AuthorityKeyIdentifier[20],
         Cert_Ext_SubjectKeyIdentifier[20], Cert_Ext_KeyUsage[1], Cert_Ext_ExtendedKeyUsage[16][20],
         Cert_Ext_PrivateKeyUsagePeriod_NotBefore[15], Cert_Ext_PrivateKeyUsagePeriod_NotAfter[15],
         Cert_Ext_CertificatePolicies_PolicyIdentifier[20], Cert_Ext_CertificatePolicies_QCS[20],
         Cert_Ext_BasicConstraints_CA[1], Cert_Ext_BasicConstraints_PathLConstraint[2],
         Cert_Ext_SubjectAltName[256], Cert_Ext_GipCardID[21], Cert_Ext_GipCardCategory[1],
         Cert_Ext_GipCardType[1], Cert_Ext_GipCardModel[1], Cert_Ext_GipProfessionCode[1],
         Cert_Ext_GipFutureProfessionCode[1], Cert_Ext_GipJobCode[1], Cert_Ext_GipConfPart[1],
         Cert_SignatureAlgorithm[20], Cert_SignatureValue[256];
} CPS_InfosX509;

typedef struct {
    char TypeOS[32], VersionOS[32], TypeMachine[32];
    uint16_t NombreComposants;
    char VersionComposant[16][32];
    uint16_t LgFichierGALSSINI, LgBufferFichierGALSSINI;
    char FichierGALSSINI[1];
} CPS_InfosPoste;

_Static_assert(sizeof(CPS_StatusService) == 16 && offsetof(CPS_StatusService, StatusAPI) == 6, "StatusService");
_Static_assert(sizeof(CPS_InfosCarte) == 39 && sizeof(CPS_InfosPorteur) == 172, "InfosCarte, InfosPorteur");
_Static_assert(sizeof(CPS_InfosPS) == 86 && sizeof(CPS_InfosPS2) == 100, "InfosPS, InfosPS2");
_Static_assert(sizeof(CPS_SituationPS) == 120 && offsetof(CPS_SituationPS, NoLogSit) == 70
               && offsetof(CPS_SituationPS, IdNatPSRemp) == 72, "SituationPS");
_Static_assert(sizeof(CPS_Num_ST_PS) == 32, "Num_ST_PS");
_Static_assert(sizeof(CPS_InfosX509) == 2096 && offsetof(CPS_InfosX509, Cert_Ext_SubjectAltName) == 1536
               && offsetof(CPS_InfosX509, Cert_SignatureValue) == 1840, "InfosX509");
_Static_assert(sizeof(CPS_InfosPoste) == 616 && offsetof(CPS_InfosPoste, NombreComposants) == 96
               && offsetof(CPS_InfosPoste, LgFichierGALSSINI) == 610
               && offsetof(CPS_InfosPoste, FichierGALSSINI) == 614, "InfosPoste");

/* Copies a text into a fixed field, padded with zeros (no terminator when it fills the field). */
#define TEXTE(champ, texte) strncpy((champ), (texte), sizeof(champ))

/* ---- The test card ---- */

static const uint8_t ATR[] = { 0x3B, 0x65, 0x00, 0x00, 0x9C, 0x11, 0x01, 0x01, 0x03 };
static const char SUPER_CODE[] = "12345678";
#define NB_SITUATIONS 2
static const struct { const char *mode, *statut, *spec, *idstruct, *raisoc; } SITUATIONS[NB_SITUATIONS] = {
    { "0", "1", "01", "CAB0000001", "CABINET DU DR MEDECIN" },
    { "1", "2", "01", "CDS0000002", "CENTRE DE SANTE DE TEST" },
};

static char code_porteur[5] = "1234";
static int essais_restants = 3;
static int carte_dans_lecteur, carte_inseree;

#define NB_SESSIONS 8
static struct session {
    uint16_t num;
    char ressource[64], appli[64];
    int code_presente;
} sessions[NB_SESSIONS];
static uint16_t dernier_num;

static struct session *trouver(uint16_t num)
{
    for (int i = 0; num && i < NB_SESSIONS; i++)
        if (sessions[i].num == num)
            return &sessions[i];
    return NULL;
}

static uint16_t etat(const struct session *s)
{
    if (!carte_inseree)
        return ETAT_RETRAIT;
    if (essais_restants == 0)
        return ETAT_BLOQUAGE;
    return s && s->code_presente ? ETAT_UTILISATION : ETAT_INSERTION;
}

static void oublier_code(void)
{
    for (int i = 0; i < NB_SESSIONS; i++)
        sessions[i].code_presente = 0;
}

static int statut(CPS_StatusService *pS, int api)
{
    if (!pS)
        return 0;
    memset(pS, 0, sizeof *pS);
    pS->NumVersionAPIs = VERSION_KIT;
    pS->NumVersionAPI = VERSION_API;
    pS->NumAPI = (uint8_t)api;
    return 1;
}

/* Start of every call: fills the status, finds the session and, when the call needs the card,
   checks it is in the reader. */
static int debut(uint16_t num, int api, CPS_StatusService *pS, uint16_t *pEtat, int carte, struct session **ps)
{
    struct session *s = trouver(num);
    if (pEtat)
        *pEtat = etat(s);
    if (!statut(pS, api))
        return PARAMETRE_INVALIDE;
    if (!s)
        return SESSION_NON_OUVERTE;
    if (carte && !carte_inseree)
        return ABSENCE_CARTE;
    if (carte)
        pS->StatusCarte = SW_OK;
    *ps = s;
    return OK;
}

static uint16_t fin(const struct session *s, uint16_t *pEtat, int code)
{
    if (pEtat)
        *pEtat = etat(s);
    return (uint16_t)code;
}

static int chiffres(const uint8_t *p, size_t n)
{
    for (size_t i = 0; i < n; i++)
        if (p[i] < '0' || p[i] > '9')
            return 0;
    return 1;
}

/* Checks a holder code against the card's try counter. */
static int verifier_code(struct session *s, const uint8_t *code, CPS_StatusService *pS)
{
    if (essais_restants == 0) {
        pS->StatusCarte = SW_BLOQUEE;
        return BLOCAGE_CARTE;
    }
    if (memcmp(code, code_porteur, 4) == 0) {
        essais_restants = 3;
        s->code_presente = 1;
        return OK;
    }
    s->code_presente = 0;
    if (--essais_restants == 0) {
        oublier_code();
        pS->StatusCarte = SW_BLOQUEE;
        return BLOCAGE_CARTE;
    }
    pS->StatusCarte = (uint16_t)(0x63C0 | essais_restants);
    return RESULTAT_INCORRECT;
}

/* ---- RSA with the card's key ---- */

static EVP_PKEY *cle_carte(void)
{
    static EVP_PKEY *cle;
    if (!cle) {
        const unsigned char *p = carte_cle_der;
        cle = d2i_AutoPrivateKey(NULL, &p, sizeof carte_cle_der);
    }
    return cle;
}

static X509 *lire_certificat(const uint8_t *der, size_t lg)
{
    const unsigned char *p = der;
    return der ? d2i_X509(NULL, &p, (long)lg) : NULL;
}

enum { SIGNER, RECOUVRER, CHIFFRER, DECHIFFRER };

/* One RSA operation with PKCS#1 v1.5 padding; *lgsortie is the capacity, then the length. */
static int rsa(int op, EVP_PKEY *cle, const uint8_t *entree, size_t lg, uint8_t *sortie, size_t *lgsortie)
{
    EVP_PKEY_CTX *c = cle ? EVP_PKEY_CTX_new(cle, NULL) : NULL;
    int ok = c != NULL;
    if (ok)
        switch (op) {
        case SIGNER: ok = EVP_PKEY_sign_init(c) > 0; break;
        case RECOUVRER: ok = EVP_PKEY_verify_recover_init(c) > 0; break;
        case CHIFFRER: ok = EVP_PKEY_encrypt_init(c) > 0; break;
        default: ok = EVP_PKEY_decrypt_init(c) > 0; break;
        }
    ok = ok && EVP_PKEY_CTX_set_rsa_padding(c, RSA_PKCS1_PADDING) > 0;
    if (ok)
        switch (op) {
        case SIGNER: ok = EVP_PKEY_sign(c, sortie, lgsortie, entree, lg) > 0; break;
        case RECOUVRER: ok = EVP_PKEY_verify_recover(c, sortie, lgsortie, entree, lg) > 0; break;
        case CHIFFRER: ok = EVP_PKEY_encrypt(c, sortie, lgsortie, entree, lg) > 0; break;
        default: ok = EVP_PKEY_decrypt(c, sortie, lgsortie, entree, lg) > 0; break;
        }
    EVP_PKEY_CTX_free(c);
    return ok;
}

/* Card data bound to an authentication or a signature: nothing, the speciality or a situation. */
static int donnees_liees(int variante, uint16_t numSit, const char **donnees)
{
    *donnees = "";
    if (variante == 1)
        *donnees = "01";
    if (variante == 2) {
        if (numSit < 1 || numSit > NB_SITUATIONS)
            return 0;
        *donnees = SITUATIONS[numSit - 1].idstruct;
    }
    return 1;
}

/* Authentication (kind 'A') or signature ('S') of the given bytes by the card; kind 0 signs the
   bytes alone (the second versions). */
static int calculer(CPS_StatusService *pS, char sorte, int variante, const char *donnees,
                    const uint8_t *d, uint16_t lg, uint16_t *pLgRes, uint8_t *pRes)
{
    uint8_t charge[LG_RSA];
    size_t n = 0, li = strlen(donnees), lgres;
    if ((!d && lg) || !pLgRes || !pRes)
        return PARAMETRE_INVALIDE;
    if (sorte) {
        charge[n++] = (uint8_t)sorte;
        charge[n++] = (uint8_t)variante;
        charge[n++] = (uint8_t)li;
        memcpy(charge + n, donnees, li);
        n += li;
    }
    if (n + lg > LG_CHARGE_MAX) {
        pS->StatusAPI = StAPI_Parametre_Longueur_Incorrect;
        return PARAMETRE_INVALIDE;
    }
    if (*pLgRes < LG_RSA)
        return PARAMETRE_INVALIDE;
    memcpy(charge + n, d, lg);
    lgres = *pLgRes;
    if (!rsa(SIGNER, cle_carte(), charge, n + lg, pRes, &lgres))
        return ERREUR_INTERNE;
    *pLgRes = (uint16_t)lgres;
    return OK;
}

/* Checks an authentication or a signature with the public key of a certificate. */
static int verifier(CPS_StatusService *pS, const uint8_t *cert, uint16_t lgcert, char sorte,
                    const uint8_t *d, uint16_t lg, const uint8_t *res, uint16_t lgres,
                    uint16_t *pType, uint16_t *pLgInt, uint8_t *pInt)
{
    uint8_t charge[LG_RSA * 2];
    size_t n = sizeof charge, debut_donnees = 0;
    int code = OK;
    X509 *x = lire_certificat(cert, lgcert);
    if (!x) {
        pS->StatusAPI = StAPI_ErrFormatCertifCPS;
        return PARAMETRE_INVALIDE;
    }
    if ((!d && lg) || !res || (sorte && (!pType || !pLgInt || !pInt)))
        code = PARAMETRE_INVALIDE;
    else if (!rsa(RECOUVRER, X509_get0_pubkey(x), res, lgres, charge, &n))
        code = RESULTAT_INCORRECT;
    else if (sorte && (n < 3 || charge[0] != (uint8_t)sorte || (size_t)3 + charge[2] > n))
        code = RESULTAT_INCORRECT;
    if (code == OK && sorte)
        debut_donnees = (size_t)3 + charge[2];
    if (code == OK && (n - debut_donnees != lg || memcmp(charge + debut_donnees, d, lg) != 0))
        code = RESULTAT_INCORRECT;
    if (code == OK && sorte) {
        if (*pLgInt < charge[2])
            code = PARAMETRE_INVALIDE;
        else {
            memcpy(pInt, charge + 3, charge[2]);
            *pLgInt = charge[2];
            *pType = charge[1];
        }
    }
    X509_free(x);
    return code;
}

/* ---- Sessions and the card in the reader ---- */

EXPORT uint16_t CPS_OuvertureSession(const char *pNomRessource, const char *pNomAppli,
                                     CPS_StatusService *pS, uint16_t *pNumSession, uint8_t *pFU)
{
    struct session *libre = NULL;
    const char *env = getenv("CPSW32_CARTE");
    if (!statut(pS, CPS_OUVERTURE) || !pNomRessource || !pNomAppli || !pNumSession || !pFU)
        return PARAMETRE_INVALIDE;
    *pNumSession = 0;
    *pFU = 0;
    for (int i = 0; i < NB_SESSIONS; i++) {
        if (sessions[i].num && !strcmp(sessions[i].ressource, pNomRessource) && !strcmp(sessions[i].appli, pNomAppli))
            return SESSION_EXISTANTE;
        if (!sessions[i].num && !libre)
            libre = &sessions[i];
    }
    if (!libre)
        return RESSOURCES_INSUFFISANTES;
    do
        if (++dernier_num == 0)
            dernier_num = 1;
    while (trouver(dernier_num));
    memset(libre, 0, sizeof *libre);
    libre->num = dernier_num;
    snprintf(libre->ressource, sizeof libre->ressource, "%s", pNomRessource);
    snprintf(libre->appli, sizeof libre->appli, "%s", pNomAppli);
    carte_dans_lecteur = !(env && strcmp(env, "absente") == 0);
    carte_inseree = carte_dans_lecteur;
    *pNumSession = libre->num;
    return OK;
}

EXPORT uint16_t CPS_FermetureSession(uint16_t NumSession, CPS_StatusService *pS)
{
    struct session *s = NULL;
    int code = debut(NumSession, CPS_FERMETURE, pS, NULL, 0, &s);
    if (code == OK)
        memset(s, 0, sizeof *s);
    return (uint16_t)code;
}

EXPORT uint16_t CPS_TestSession(uint16_t NumSession, CPS_StatusService *pS, const char *pNomRessource,
                                const char *pNomAppli)
{
    struct session *s = NULL;
    int code = debut(NumSession, CPS_TESTSESSION, pS, NULL, 0, &s);
    if (code == OK && ((pNomRessource && strcmp(s->ressource, pNomRessource))
                       || (pNomAppli && strcmp(s->appli, pNomAppli))))
        code = SESSION_NON_OUVERTE;
    return (uint16_t)code;
}

static int donner_atr(uint16_t *pLg, uint8_t *pATR)
{
    if (!pLg || !pATR || *pLg < sizeof ATR)
        return PARAMETRE_INVALIDE;
    memcpy(pATR, ATR, sizeof ATR);
    *pLg = sizeof ATR;
    return OK;
}

EXPORT uint16_t CPS_IntroductionCarte(uint16_t NumSession, uint16_t Delai, CPS_StatusService *pS,
                                      uint16_t *pEtat, uint16_t *pLg_ATR, uint8_t *pATR)
{
    struct session *s = NULL;
    int code = debut(NumSession, CPS_INTROCARTE, pS, pEtat, 0, &s);
    (void)Delai; /* a card is there at once, or none will come */
    if (code == OK && !carte_dans_lecteur)
        code = ABSENCE_CARTE;
    if (code == OK && (code = donner_atr(pLg_ATR, pATR)) == OK) {
        carte_inseree = 1;
        pS->StatusCarte = SW_OK;
    }
    return fin(s, pEtat, code);
}

EXPORT uint16_t CPS_RetraitCarte(uint16_t NumSession, uint16_t Delai, CPS_StatusService *pS, uint16_t *pEtat)
{
    struct session *s = NULL;
    int code = debut(NumSession, CPS_RETRAITCARTE, pS, pEtat, 0, &s);
    (void)Delai;
    if (code == OK) {
        carte_inseree = 0;
        oublier_code();
    }
    return fin(s, pEtat, code);
}

EXPORT uint16_t CPS_TestPresenceCarte(uint16_t Connex, uint8_t OptionCode, CPS_StatusService *pS,
                                      uint16_t *pEtat, uint16_t *pLgATR, uint8_t *pATR)
{
    struct session *s = NULL;
    int code = debut(Connex, CPS_TESTPRESCARTE, pS, pEtat, 1, &s);
    (void)OptionCode; /* Connex: the session number */
    if (code == OK)
        code = donner_atr(pLgATR, pATR);
    return fin(s, pEtat, code);
}

/* ---- Reading the card ---- */

EXPORT uint16_t CPS_InformationsCarte(uint16_t NumSession, CPS_InfosCarte *pIC, CPS_StatusService *pS, uint16_t *pEtat)
{
    struct session *s = NULL;
    int code = debut(NumSession, CPS_INFOSCARTE, pS, pEtat, 1, &s);
    if (code == OK && !pIC)
        code = PARAMETRE_INVALIDE;
    if (code == OK) {
        memset(pIC, 0, sizeof *pIC);
        TEXTE(pIC->IdEmetteur, "8025099999");
        TEXTE(pIC->IdCarteLog, "000000001");
        TEXTE(pIC->CategorieCarte, "T");
        TEXTE(pIC->DateEmis, "20240101");
        TEXTE(pIC->DateFinVal, "20301231");
    }
    return fin(s, pEtat, code);
}

EXPORT uint16_t CPS_InformationsPorteur(uint16_t NumSession, CPS_InfosPorteur *pIP, CPS_StatusService *pS, uint16_t *pEtat)
{
    struct session *s = NULL;
    int code = debut(NumSession, CPS_INFOSPORTEUR, pS, pEtat, 1, &s);
    if (code == OK && !pIP)
        code = PARAMETRE_INVALIDE;
    if (code == OK && !s->code_presente) {
        pS->StatusCarte = SW_CODE_NON_PRESENTE;
        code = CODE_NON_PRESENTE;
    }
    if (code == OK) {
        memset(pIP, 0, sizeof *pIP);
        TEXTE(pIP->CodeCivilite, "M");
        TEXTE(pIP->NomPatronym, "MEDECIN");
        TEXTE(pIP->Prenom1, "PAUL");
        TEXTE(pIP->Prenom2, "JEAN");
        TEXTE(pIP->PrenomUsuel, "PAUL");
        TEXTE(pIP->CodeLangue1, "FR");
        TEXTE(pIP->CodeLangue2, "EN");
    }
    return fin(s, pEtat, code);
}

/* The fields InformationsPS and InformationsPS2 share. */
#define REMPLIR_PS(p) do {                          \
        memset((p), 0, sizeof *(p));                \
        TEXTE((p)->TypeCarte, "0");                 \
        TEXTE((p)->ModeleCarte, "CPS3");            \
        TEXTE((p)->IdNatPS, "899700012345");        \
        TEXTE((p)->CodeProfession, "10");           \
        TEXTE((p)->NomExerc, "DR PAUL MEDECIN");    \
        TEXTE((p)->SpecQual, "01");                 \
        TEXTE((p)->SitProf, "1");                   \
    } while (0)

EXPORT uint16_t CPS_InformationsPS(uint16_t NumSession, CPS_InfosPS *pI, CPS_StatusService *pS, uint16_t *pEtat)
{
    struct session *s = NULL;
    int code = debut(NumSession, CPS_INFOSPS, pS, pEtat, 1, &s);
    if (code == OK && !pI)
        code = PARAMETRE_INVALIDE;
    if (code == OK)
        REMPLIR_PS(pI);
    return fin(s, pEtat, code);
}

EXPORT uint16_t CPS_InformationsPS2(uint16_t NumSession, CPS_InfosPS2 *pI, CPS_StatusService *pS, uint16_t *pEtat)
{
    struct session *s = NULL;
    int code = debut(NumSession, CPS_INFOSPS2, pS, pEtat, 1, &s);
    if (code == OK && !pI)
        code = PARAMETRE_INVALIDE;
    if (code == OK) {
        REMPLIR_PS(pI);
        TEXTE(pI->NatureQual, "1");
    }
    return fin(s, pEtat, code);
}

EXPORT uint16_t CPS_DirSituationPS(uint16_t NumSession, uint16_t *pNb_SitExistantes, CPS_Num_ST_PS *pNum_ST_PS,
                                   CPS_StatusService *pS, uint16_t *pEtat)
{
    struct session *s = NULL;
    int code = debut(NumSession, CPS_DIRSITPS, pS, pEtat, 1, &s);
    if (code == OK && (!pNb_SitExistantes || !pNum_ST_PS))
        code = PARAMETRE_INVALIDE;
    if (code == OK) {
        memset(pNum_ST_PS, 0, sizeof *pNum_ST_PS);
        for (int i = 0; i < NB_SITUATIONS; i++)
            pNum_ST_PS->FidSituation[i] = (uint16_t)(i + 1);
        *pNb_SitExistantes = NB_SITUATIONS;
    }
    return fin(s, pEtat, code);
}

EXPORT uint16_t CPS_LecSituationPS(uint16_t NumSession, uint16_t NumStPS, uint16_t *pEtatFicSituation,
                                   CPS_SituationPS *pI, CPS_StatusService *pS, uint16_t *pEtat)
{
    struct session *s = NULL;
    int code = debut(NumSession, CPS_LECSITPS, pS, pEtat, 1, &s);
    if (code == OK && (!pEtatFicSituation || !pI || NumStPS < 1 || NumStPS > NB_SITUATIONS))
        code = PARAMETRE_INVALIDE;
    if (code == OK) {
        memset(pI, 0, sizeof *pI);
        TEXTE(pI->ModeExerc, SITUATIONS[NumStPS - 1].mode);
        TEXTE(pI->Statut, SITUATIONS[NumStPS - 1].statut);
        TEXTE(pI->SpecExerc, SITUATIONS[NumStPS - 1].spec);
        TEXTE(pI->NatureQual, "1");
        TEXTE(pI->IdStruct, SITUATIONS[NumStPS - 1].idstruct);
        TEXTE(pI->StructRaisSoc, SITUATIONS[NumStPS - 1].raisoc);
        pI->NoLogSit = NumStPS;
        TEXTE(pI->DateDebSit, "20240101");
        TEXTE(pI->DateFinSit, "20301231");
        *pEtatFicSituation = VALIDATION_FICHIER;
    }
    return fin(s, pEtat, code);
}

/* ---- Holder code ---- */

EXPORT uint16_t CPS_PresCodePorteur(uint16_t NumSession, const char *pCodePorteur, CPS_StatusService *pS, uint16_t *pEtat)
{
    struct session *s = NULL;
    int code = debut(NumSession, CPS_PRESCODE, pS, pEtat, 1, &s);
    if (code == OK && (!pCodePorteur || strlen(pCodePorteur) != 4 || !chiffres((const uint8_t *)pCodePorteur, 4)))
        code = PARAMETRE_INVALIDE;
    if (code == OK)
        code = verifier_code(s, (const uint8_t *)pCodePorteur, pS);
    return fin(s, pEtat, code);
}

EXPORT uint16_t CPS_ModifCodePorteur(uint16_t NumSession, const uint8_t *pCodePorteur, const uint8_t *pNouveauCode,
                                     CPS_StatusService *pS, uint16_t *pEtat)
{
    struct session *s = NULL;
    int code = debut(NumSession, CPS_MODIFCODE, pS, pEtat, 1, &s);
    if (code == OK && (!pCodePorteur || !pNouveauCode || !chiffres(pCodePorteur, 4) || !chiffres(pNouveauCode, 4)))
        code = PARAMETRE_INVALIDE;
    if (code == OK && (code = verifier_code(s, pCodePorteur, pS)) == OK)
        memcpy(code_porteur, pNouveauCode, 4);
    return fin(s, pEtat, code);
}

EXPORT uint16_t CPS_RecycleCodePorteur(uint16_t NumSession, const uint8_t *pSuperCode, const uint8_t *pCodePorteur,
                                       CPS_StatusService *pS, uint16_t *pEtat)
{
    struct session *s = NULL;
    int code = debut(NumSession, CPS_RECYCLECODE, pS, pEtat, 1, &s);
    if (code == OK && (!pSuperCode || !pCodePorteur || !chiffres(pSuperCode, 8) || !chiffres(pCodePorteur, 4)))
        code = PARAMETRE_INVALIDE;
    if (code == OK && memcmp(pSuperCode, SUPER_CODE, 8) != 0)
        code = RESULTAT_INCORRECT;
    if (code == OK) {
        memcpy(code_porteur, pCodePorteur, 4);
        essais_restants = 3;
        oublier_code();
    }
    return fin(s, pEtat, code);
}

/* ---- Authentication, digest, signature, session key, random ---- */

EXPORT uint16_t CPS_GenereDefiAuthen(uint16_t NumSession, uint16_t *pLgDefi, uint8_t *pDefi, CPS_StatusService *pS)
{
    struct session *s = NULL;
    int code = debut(NumSession, CPS_GENEREDEFIAU, pS, NULL, 0, &s);
    if (code == OK && (!pLgDefi || !pDefi || *pLgDefi < LG_DEFI))
        code = PARAMETRE_INVALIDE;
    if (code == OK && RAND_bytes(pDefi, LG_DEFI) != 1)
        code = ERREUR_INTERNE;
    if (code == OK)
        *pLgDefi = LG_DEFI;
    return (uint16_t)code;
}

/* The calculations of the card: sorte 'A' or 'S' (0 for the second versions), variante 0, 1
   (speciality) or 2 (situation numSit). */
static uint16_t calcul_carte(uint16_t num, int api, char sorte, int variante, uint16_t numSit, uint16_t *pEtatFic,
                             uint16_t lg, const uint8_t *d, uint16_t *pLgRes, uint8_t *pRes,
                             CPS_StatusService *pS, uint16_t *pEtat)
{
    struct session *s = NULL;
    const char *donnees;
    int code = debut(num, api, pS, pEtat, 1, &s);
    if (code == OK && (!donnees_liees(variante, numSit, &donnees) || (variante == 2 && !pEtatFic)))
        code = PARAMETRE_INVALIDE;
    if (code == OK)
        code = calculer(pS, sorte, variante, donnees, d, lg, pLgRes, pRes);
    if (code == OK && variante == 2)
        *pEtatFic = VALIDATION_FICHIER;
    return fin(s, pEtat, code);
}

EXPORT uint16_t CPS_CalculAuthen(uint16_t NumSession, uint16_t LgDefi, const uint8_t *pDefi, uint16_t *pLgAuthen,
                                 uint8_t *pAuthen, CPS_StatusService *pS, uint16_t *pEtat)
{
    return calcul_carte(NumSession, CPS_CALCAUTHEN, 'A', 0, 0, NULL, LgDefi, pDefi, pLgAuthen, pAuthen, pS, pEtat);
}

EXPORT uint16_t CPS_CalculAuthenSpecialite(uint16_t NumSession, uint16_t LgDefi, const uint8_t *pDefi, uint16_t *pLgAuthen,
                                           uint8_t *pAuthen, CPS_StatusService *pS, uint16_t *pEtat)
{
    return calcul_carte(NumSession, CPS_CALAUTHENSPE, 'A', 1, 0, NULL, LgDefi, pDefi, pLgAuthen, pAuthen, pS, pEtat);
}

EXPORT uint16_t CPS_CalculAuthenSituation(uint16_t NumSession, uint16_t NumStPS, uint16_t *pEtatFicSituation,
                                          uint16_t LgDefi, const uint8_t *pDefi, uint16_t *pLgAuthen, uint8_t *pAuthen,
                                          CPS_StatusService *pS, uint16_t *pEtat)
{
    return calcul_carte(NumSession, CPS_CALAUTHSIT, 'A', 2, NumStPS, pEtatFicSituation, LgDefi, pDefi, pLgAuthen,
                        pAuthen, pS, pEtat);
}

EXPORT uint16_t CPS_CalculAuthen2(uint16_t NumSession, uint16_t LgDefi, const uint8_t *pDefi, uint16_t *pLgAuthen,
                                  uint8_t *pAuthen, CPS_StatusService *pS, uint16_t *pEtat)
{
    return calcul_carte(NumSession, CPS_CALCAUTHEN2, 0, 0, 0, NULL, LgDefi, pDefi, pLgAuthen, pAuthen, pS, pEtat);
}

EXPORT uint16_t CPS_CalculSign(uint16_t NumSession, uint16_t LgCondensat, const uint8_t *pCondensat, uint16_t *pLgSign,
                               uint8_t *pSign, CPS_StatusService *pS, uint16_t *pEtat)
{
    return calcul_carte(NumSession, CPS_CALCSIGN, 'S', 0, 0, NULL, LgCondensat, pCondensat, pLgSign, pSign, pS, pEtat);
}

EXPORT uint16_t CPS_CalculSignSpecialite(uint16_t NumSession, uint16_t LgCondensat, const uint8_t *pCondensat,
                                         uint16_t *pLgSign, uint8_t *pSign, CPS_StatusService *pS, uint16_t *pEtat)
{
    return calcul_carte(NumSession, CPS_CALSIGNSPE, 'S', 1, 0, NULL, LgCondensat, pCondensat, pLgSign, pSign, pS, pEtat);
}

EXPORT uint16_t CPS_CalculSignSituation(uint16_t NumSession, uint16_t NumStPS, uint16_t *pEtatFicSituation,
                                        uint16_t LgCondensat, const uint8_t *pCondensat, uint16_t *pLgSign,
                                        uint8_t *pSign, CPS_StatusService *pS, uint16_t *pEtat)
{
    return calcul_carte(NumSession, CPS_CALSIGNSIT, 'S', 2, NumStPS, pEtatFicSituation, LgCondensat, pCondensat,
                        pLgSign, pSign, pS, pEtat);
}

EXPORT uint16_t CPS_CalculSign2(uint16_t NumSession, uint16_t LgCondensat, const uint8_t *pCondensat, uint16_t *pLgSign,
                                uint8_t *pSign, CPS_StatusService *pS, uint16_t *pEtat)
{
    return calcul_carte(NumSession, CPS_CALCSIGN2, 0, 0, 0, NULL, LgCondensat, pCondensat, pLgSign, pSign, pS, pEtat);
}

EXPORT uint16_t CPS_VerifAuthen(uint16_t NumSession, uint16_t LgP_Accreditation, const uint8_t *pP_Accreditation,
                                uint16_t LgDefi, const uint8_t *pDefi, uint16_t LgAuthen, const uint8_t *pAuthen,
                                uint16_t *pTypeVerif, uint16_t *pLgDonneesInt, uint8_t *pDonneesInt, CPS_StatusService *pS)
{
    struct session *s = NULL;
    int code = debut(NumSession, CPS_VERIFAUTHEN, pS, NULL, 0, &s);
    if (code == OK)
        code = verifier(pS, pP_Accreditation, LgP_Accreditation, 'A', pDefi, LgDefi, pAuthen, LgAuthen,
                        pTypeVerif, pLgDonneesInt, pDonneesInt);
    return (uint16_t)code;
}

EXPORT uint16_t CPS_VerifSign(uint16_t NumSession, uint16_t LgP_Accreditation, const uint8_t *pP_Accreditation,
                              uint16_t LgCondensat, const uint8_t *pCondensat, uint16_t LgSign, const uint8_t *pSign,
                              uint16_t *pTypeVerif, uint16_t *pLgDonneesInt, uint8_t *pDonneesInt, CPS_StatusService *pS)
{
    struct session *s = NULL;
    int code = debut(NumSession, CPS_VERIFSIGN, pS, NULL, 0, &s);
    if (code == OK)
        code = verifier(pS, pP_Accreditation, LgP_Accreditation, 'S', pCondensat, LgCondensat, pSign, LgSign,
                        pTypeVerif, pLgDonneesInt, pDonneesInt);
    return (uint16_t)code;
}

EXPORT uint16_t CPS_VerifAuthen2(uint16_t NumSession, uint16_t LengthX509, const uint8_t *pValueX509, uint16_t LgDefi,
                                 const uint8_t *pDefi, uint16_t LgAuthen, const uint8_t *pAuthen, CPS_StatusService *pS)
{
    struct session *s = NULL;
    int code = debut(NumSession, CPS_VERIFAUT2, pS, NULL, 0, &s);
    if (code == OK)
        code = verifier(pS, pValueX509, LengthX509, 0, pDefi, LgDefi, pAuthen, LgAuthen, NULL, NULL, NULL);
    return (uint16_t)code;
}

EXPORT uint16_t CPS_VerifSign2(uint16_t NumSession, uint16_t LengthX509, const uint8_t *pValueX509, uint16_t LgCondensat,
                               const uint8_t *pCondensat, uint16_t LgSign, const uint8_t *pSign, CPS_StatusService *pS)
{
    struct session *s = NULL;
    int code = debut(NumSession, CPS_VERIFSIGN2, pS, NULL, 0, &s);
    if (code == OK)
        code = verifier(pS, pValueX509, LengthX509, 0, pCondensat, LgCondensat, pSign, LgSign, NULL, NULL, NULL);
    return (uint16_t)code;
}

/* pD_Accreditation: the issuer's certificate; pP_Accreditation: the certificate it must have signed. */
EXPORT uint16_t CPS_VerifAccreditation(uint16_t NumSession, uint16_t LgD_Accreditation, const uint8_t *pD_Accreditation,
                                       uint16_t LgP_Accreditation, const uint8_t *pP_Accreditation, CPS_StatusService *pS)
{
    struct session *s = NULL;
    int code = debut(NumSession, CPS_VERIFACCRED, pS, NULL, 0, &s);
    X509 *d = NULL, *p = NULL;
    if (code == OK && (!(d = lire_certificat(pD_Accreditation, LgD_Accreditation))
                       || !(p = lire_certificat(pP_Accreditation, LgP_Accreditation)))) {
        pS->StatusAPI = StAPI_ErrFormatCertifCPS;
        code = PARAMETRE_INVALIDE;
    }
    if (code == OK && X509_verify(p, X509_get0_pubkey(d)) != 1)
        code = RESULTAT_INCORRECT;
    X509_free(d);
    X509_free(p);
    return (uint16_t)code;
}

/* Digest: *pAlgorithme 0 or 1 asks for SHA-1 and comes back 1. */
static int debut_condensat(CPS_StatusService *pS, uint16_t *pLg, const uint8_t *pCondensat, uint16_t *pAlgo)
{
    if (!pLg || !pCondensat || !pAlgo)
        return PARAMETRE_INVALIDE;
    if (*pAlgo != 0 && *pAlgo != ALGO_SHA1) {
        pS->StatusAPI = StAPI_Algorithme_Inconnu;
        return PARAMETRE_INVALIDE;
    }
    if (*pLg < LG_SHA1)
        return PARAMETRE_INVALIDE;
    *pAlgo = ALGO_SHA1;
    return OK;
}

EXPORT uint16_t CPS_CondenseMessage(uint16_t NumSession, uint16_t *pLgCondensat, uint8_t *pCondensat, uint16_t *pAlgorithme,
                                    uint16_t LgMessage, const uint8_t *pMessage, CPS_StatusService *pS)
{
    struct session *s = NULL;
    int code = debut(NumSession, CPS_CONDENSEMESS, pS, NULL, 0, &s);
    if (code == OK && !pMessage && LgMessage)
        code = PARAMETRE_INVALIDE;
    if (code == OK)
        code = debut_condensat(pS, pLgCondensat, pCondensat, pAlgorithme);
    if (code == OK && EVP_Digest(pMessage, LgMessage, pCondensat, NULL, EVP_sha1(), NULL) != 1)
        code = ERREUR_INTERNE;
    if (code == OK)
        *pLgCondensat = LG_SHA1;
    return (uint16_t)code;
}

EXPORT uint16_t CPS_CondenseFichier(uint16_t NumSession, uint16_t *pLgCondensat, uint8_t *pCondensat, uint16_t *pAlgorithme,
                                    const char *pNomFichier, CPS_StatusService *pS)
{
    struct session *s = NULL;
    FILE *f = NULL;
    uint8_t tampon[8192];
    size_t n;
    EVP_MD_CTX *md = NULL;
    int code = debut(NumSession, CPS_CONDENSEFIC, pS, NULL, 0, &s);
    if (code == OK)
        code = debut_condensat(pS, pLgCondensat, pCondensat, pAlgorithme);
    if (code == OK && (!pNomFichier || !(f = fopen(pNomFichier, "rb"))))
        code = PARAMETRE_INVALIDE;
    if (code == OK && (!(md = EVP_MD_CTX_new()) || EVP_DigestInit_ex(md, EVP_sha1(), NULL) != 1))
        code = ERREUR_INTERNE;
    while (code == OK && (n = fread(tampon, 1, sizeof tampon, f)) > 0)
        if (EVP_DigestUpdate(md, tampon, n) != 1)
            code = ERREUR_INTERNE;
    if (code == OK && (ferror(f) || EVP_DigestFinal_ex(md, pCondensat, NULL) != 1))
        code = ERREUR_INTERNE;
    if (code == OK)
        *pLgCondensat = LG_SHA1;
    EVP_MD_CTX_free(md);
    if (f)
        fclose(f);
    return (uint16_t)code;
}

/* A session key of 16 bytes, given in clear and enciphered with the card's public key. */
EXPORT uint16_t CPS_GenereCleSession(uint16_t NumSession, uint8_t *pCleClaire, uint8_t *pCleChiffree,
                                     uint16_t *pLgCleChiffree, CPS_StatusService *pS, uint16_t *pEtat)
{
    struct session *s = NULL;
    const unsigned char *p = carte_der;
    X509 *x = NULL;
    size_t n;
    int code = debut(NumSession, CPS_GENECLESESS, pS, pEtat, 1, &s);
    if (code == OK && (!pCleClaire || !pCleChiffree || !pLgCleChiffree || *pLgCleChiffree < LG_RSA))
        code = PARAMETRE_INVALIDE;
    if (code == OK && (RAND_bytes(pCleClaire, LG_CLE_SESSION) != 1 || !(x = d2i_X509(NULL, &p, sizeof carte_der))))
        code = ERREUR_INTERNE;
    n = pLgCleChiffree ? *pLgCleChiffree : 0;
    if (code == OK && !rsa(CHIFFRER, X509_get0_pubkey(x), pCleClaire, LG_CLE_SESSION, pCleChiffree, &n))
        code = ERREUR_INTERNE;
    if (code == OK)
        *pLgCleChiffree = (uint16_t)n;
    X509_free(x);
    return fin(s, pEtat, code);
}

EXPORT uint16_t CPS_ReceptionCleSession(uint16_t NumSession, const uint8_t *pCleChiffree, uint16_t LgCleChiffree,
                                        uint8_t *pCleClaire, CPS_StatusService *pS, uint16_t *pEtat)
{
    struct session *s = NULL;
    uint8_t clair[LG_RSA];
    size_t n = sizeof clair;
    int code = debut(NumSession, CPS_RECEPTCLESES, pS, pEtat, 1, &s);
    if (code == OK && (!pCleChiffree || !pCleClaire))
        code = PARAMETRE_INVALIDE;
    if (code == OK && (!rsa(DECHIFFRER, cle_carte(), pCleChiffree, LgCleChiffree, clair, &n) || n != LG_CLE_SESSION))
        code = RESULTAT_INCORRECT;
    if (code == OK)
        memcpy(pCleClaire, clair, LG_CLE_SESSION);
    return fin(s, pEtat, code);
}

EXPORT uint16_t CPS_Genere_Alea_CPS(uint16_t NumSession, uint16_t LgAleaCPS, uint8_t *pAleaCPS,
                                    CPS_StatusService *pS, uint16_t *pEtat)
{
    struct session *s = NULL;
    int code = debut(NumSession, CPS_GENEALEACPS, pS, pEtat, 1, &s);
    if (code == OK && (!pAleaCPS || !LgAleaCPS))
        code = PARAMETRE_INVALIDE;
    if (code == OK && RAND_bytes(pAleaCPS, LgAleaCPS) != 1)
        code = ERREUR_INTERNE;
    return fin(s, pEtat, code);
}

/* ---- The card's X.509 certificate ---- */

EXPORT uint16_t CPS_LectureX509(uint16_t NumSession, uint16_t TypeCle, uint16_t *pLengthX509, uint8_t *pValueX509,
                                CPS_StatusService *pS, uint16_t *pEtat)
{
    struct session *s = NULL;
    int code = debut(NumSession, CPS_LECTX509, pS, pEtat, 1, &s);
    (void)TypeCle; /* the test card has one key, for every use */
    if (code == OK && (!pLengthX509 || !pValueX509 || *pLengthX509 < sizeof carte_der))
        code = PARAMETRE_INVALIDE;
    if (code == OK) {
        memcpy(pValueX509, carte_der, sizeof carte_der);
        *pLengthX509 = sizeof carte_der;
    }
    return fin(s, pEtat, code);
}

/* Checks that the certificate was signed with the RSA key of modulus and exponent given (its
   issuer's). */
EXPORT uint16_t CPS_VerificationX509(uint16_t NumSession, uint16_t LengthX509, const uint8_t *pValueX509,
                                     uint16_t LenCA_PublicKey_Mod, const uint8_t *pCA_PublicKey_Mod,
                                     uint16_t LenCA_PublicKey_Exp, const uint8_t *pCA_PublicKey_Exp,
                                     CPS_StatusService *pS)
{
    struct session *s = NULL;
    X509 *x = NULL;
    BIGNUM *n = NULL, *e = NULL;
    OSSL_PARAM_BLD *bld = NULL;
    OSSL_PARAM *params = NULL;
    EVP_PKEY_CTX *ctx = NULL;
    EVP_PKEY *cle = NULL;
    int code = debut(NumSession, CPS_VERIFX509, pS, NULL, 0, &s);
    if (code == OK && !(x = lire_certificat(pValueX509, LengthX509))) {
        pS->StatusAPI = StAPI_ErrFormatCertifCPS;
        code = PARAMETRE_INVALIDE;
    }
    if (code == OK && (!pCA_PublicKey_Mod || !pCA_PublicKey_Exp || !LenCA_PublicKey_Mod || !LenCA_PublicKey_Exp))
        code = PARAMETRE_INVALIDE;
    if (code == OK) {
        n = BN_bin2bn(pCA_PublicKey_Mod, LenCA_PublicKey_Mod, NULL);
        e = BN_bin2bn(pCA_PublicKey_Exp, LenCA_PublicKey_Exp, NULL);
        bld = OSSL_PARAM_BLD_new();
        if (!n || !e || !bld || !OSSL_PARAM_BLD_push_BN(bld, OSSL_PKEY_PARAM_RSA_N, n)
            || !OSSL_PARAM_BLD_push_BN(bld, OSSL_PKEY_PARAM_RSA_E, e) || !(params = OSSL_PARAM_BLD_to_param(bld))
            || !(ctx = EVP_PKEY_CTX_new_from_name(NULL, "RSA", NULL)) || EVP_PKEY_fromdata_init(ctx) <= 0
            || EVP_PKEY_fromdata(ctx, &cle, EVP_PKEY_PUBLIC_KEY, params) <= 0)
            code = PARAMETRE_INVALIDE;
    }
    if (code == OK && X509_verify(x, cle) != 1)
        code = RESULTAT_INCORRECT;
    EVP_PKEY_free(cle);
    EVP_PKEY_CTX_free(ctx);
    OSSL_PARAM_free(params);
    OSSL_PARAM_BLD_free(bld);
    BN_free(n);
    BN_free(e);
    X509_free(x);
    return (uint16_t)code;
}

static void oid(char *champ, size_t taille, const ASN1_OBJECT *o)
{
    char texte[128] = "";
    if (o)
        OBJ_obj2txt(texte, sizeof texte, o, 1);
    strncpy(champ, texte, taille);
}

static const ASN1_OBJECT *algorithme(const X509_ALGOR *a)
{
    const ASN1_OBJECT *o = NULL;
    X509_ALGOR_get0(&o, NULL, NULL, a);
    return o;
}

static void nom(char *champ, size_t taille, const X509_NAME *n, int nid)
{
    int i = X509_NAME_get_index_by_NID(n, nid, -1);
    const ASN1_STRING *v = i >= 0 ? X509_NAME_ENTRY_get_data(X509_NAME_get_entry(n, i)) : NULL;
    memset(champ, 0, taille);
    if (v)
        memcpy(champ, ASN1_STRING_get0_data(v), (size_t)ASN1_STRING_length(v) < taille ? (size_t)ASN1_STRING_length(v) : taille);
}

static void octets(char *champ, size_t taille, const ASN1_STRING *v)
{
    memset(champ, 0, taille);
    if (v)
        memcpy(champ, ASN1_STRING_get0_data(v), (size_t)ASN1_STRING_length(v) < taille ? (size_t)ASN1_STRING_length(v) : taille);
}

#define CHAMP(c) (c), sizeof(c)

/* Fills CPS_InfosX509: text values as text (names, dotted OIDs, times as written in the
   certificate, serial number in hexadecimal), the key, identifiers, key usage and signature as
   their bytes. The alternative names go one after the other, each ended by a zero, in
   pNameSubAltName (capacity *pNameSubAltNameLen), their kinds (GEN_EMAIL 1, GEN_DNS 2, GEN_URI 6)
   one byte each in pGeneralNameSubAltName (capacity *pNbSubAltNames). */
EXPORT uint16_t CPS_InterpretationX509_CPS(uint16_t NumSession, uint16_t LengthX509, const uint8_t *pCertificatX509,
                                           CPS_InfosX509 *pX509, uint16_t *pNbSubAltNames, uint8_t *pNameSubAltName,
                                           uint16_t *pNameSubAltNameLen, uint8_t *pGeneralNameSubAltName,
                                           CPS_StatusService *pS)
{
    struct session *s = NULL;
    X509 *x = NULL;
    int code = debut(NumSession, CPS_INTERX509CPS, pS, NULL, 0, &s);
    if (code == OK && !(x = lire_certificat(pCertificatX509, LengthX509))) {
        pS->StatusAPI = StAPI_ErrFormatCertifCPS;
        code = PARAMETRE_INVALIDE;
    }
    if (code == OK && (!pX509 || !pNbSubAltNames || !pNameSubAltName || !pNameSubAltNameLen || !pGeneralNameSubAltName))
        code = PARAMETRE_INVALIDE;
    if (code == OK) {
        const X509_NAME *emetteur = X509_get_issuer_name(x), *sujet = X509_get_subject_name(x);
        const X509_ALGOR *algo;
        const ASN1_BIT_STRING *signature;
        ASN1_OBJECT *algo_cle = NULL;
        EVP_PKEY *cle = X509_get0_pubkey(x);
        BIGNUM *n = NULL, *e = NULL, *numero = ASN1_INTEGER_to_BN(X509_get0_serialNumber(x), NULL);
        char *serie = numero ? BN_bn2hex(numero) : NULL;
        EXTENDED_KEY_USAGE *eku = X509_get_ext_d2i(x, NID_ext_key_usage, NULL, NULL);
        PKEY_USAGE_PERIOD *periode = X509_get_ext_d2i(x, NID_private_key_usage_period, NULL, NULL);
        CERTIFICATEPOLICIES *politiques = X509_get_ext_d2i(x, NID_certificate_policies, NULL, NULL);
        BASIC_CONSTRAINTS *contraintes = X509_get_ext_d2i(x, NID_basic_constraints, NULL, NULL);
        GENERAL_NAMES *noms = X509_get_ext_d2i(x, NID_subject_alt_name, NULL, NULL);
        size_t place = *pNameSubAltNameLen, utilise = 0, nb = 0, lg_san = 0;

        memset(pX509, 0, sizeof *pX509);
        pX509->Cert_Version[0] = (char)('1' + X509_get_version(x));
        if (serie)
            TEXTE(pX509->Cert_SerialNumber, serie);
        oid(CHAMP(pX509->Cert_Signature), algorithme(X509_get0_tbs_sigalg(x)));
        nom(CHAMP(pX509->Cert_Issuer_Name_Country), emetteur, NID_countryName);
        nom(CHAMP(pX509->Cert_Issuer_Name_Organisation), emetteur, NID_organizationName);
        nom(CHAMP(pX509->Cert_Issuer_Name_OrganisationalUnit), emetteur, NID_organizationalUnitName);
        octets(CHAMP(pX509->Cert_Validity_NotBefore), X509_get0_notBefore(x));
        octets(CHAMP(pX509->Cert_Validity_NotAfter), X509_get0_notAfter(x));
        nom(CHAMP(pX509->Cert_Subject_Country), sujet, NID_countryName);
        nom(CHAMP(pX509->Cert_Subject_Organisation), sujet, NID_organizationName);
        nom(CHAMP(pX509->Cert_Subject_Struct_Locality), sujet, NID_localityName);
        nom(CHAMP(pX509->Cert_Subject_OrganisationalUnit), sujet, NID_organizationalUnitName);
        nom(CHAMP(pX509->Cert_Subject_Name_CommonName), sujet, NID_commonName);
        nom(CHAMP(pX509->Cert_Subject_Name_SurName), sujet, NID_surname);
        nom(CHAMP(pX509->Cert_Subject_Name_GivenName), sujet, NID_givenName);
        X509_PUBKEY_get0_param(&algo_cle, NULL, NULL, NULL, X509_get_X509_PUBKEY(x));
        oid(CHAMP(pX509->Cert_SubjectPublicKeyInfo_Algorithm), algo_cle);
        if (cle && EVP_PKEY_get_bn_param(cle, OSSL_PKEY_PARAM_RSA_N, &n) && EVP_PKEY_get_bn_param(cle, OSSL_PKEY_PARAM_RSA_E, &e)
            && BN_num_bytes(n) <= (int)sizeof pX509->Cert_SubjectPublicKeyInfo_PublicKey_Mod) {
            BN_bn2bin(n, (unsigned char *)pX509->Cert_SubjectPublicKeyInfo_PublicKey_Mod);
            BN_bn2binpad(e, (unsigned char *)pX509->Cert_SubjectPublicKeyInfo_PublicKey_Exp,
                         sizeof pX509->Cert_SubjectPublicKeyInfo_PublicKey_Exp);
        }
        octets(CHAMP(pX509->Cert_Ext_AuthorityKeyIdentifier), X509_get0_authority_key_id(x));
        octets(CHAMP(pX509->Cert_Ext_SubjectKeyIdentifier), X509_get0_subject_key_id(x));
        if (X509_get_extension_flags(x) & EXFLAG_KUSAGE)
            pX509->Cert_Ext_KeyUsage[0] = (char)(X509_get_key_usage(x) & 0xFF);
        for (int i = 0; eku && i < sk_ASN1_OBJECT_num(eku) && i < 16; i++)
            oid(CHAMP(pX509->Cert_Ext_ExtendedKeyUsage[i]), sk_ASN1_OBJECT_value(eku, i));
        if (periode) {
            octets(CHAMP(pX509->Cert_Ext_PrivateKeyUsagePeriod_NotBefore), periode->notBefore);
            octets(CHAMP(pX509->Cert_Ext_PrivateKeyUsagePeriod_NotAfter), periode->notAfter);
        }
        if (politiques && sk_POLICYINFO_num(politiques) > 0)
            oid(CHAMP(pX509->Cert_Ext_CertificatePolicies_PolicyIdentifier), sk_POLICYINFO_value(politiques, 0)->policyid);
        if (contraintes) {
            pX509->Cert_Ext_BasicConstraints_CA[0] = contraintes->ca ? 1 : 0;
            if (contraintes->pathlen)
                snprintf(pX509->Cert_Ext_BasicConstraints_PathLConstraint, 2, "%ld",
                         ASN1_INTEGER_get(contraintes->pathlen));
        }
        for (int i = 0; noms && i < sk_GENERAL_NAME_num(noms); i++) {
            const GENERAL_NAME *g = sk_GENERAL_NAME_value(noms, i);
            int type;
            const ASN1_STRING *v = GENERAL_NAME_get0_value(g, &type);
            const char *prefixe = type == GEN_EMAIL ? "email:" : type == GEN_DNS ? "DNS:" : type == GEN_URI ? "URI:" : NULL;
            size_t lg;
            if (!prefixe)
                continue;
            lg = (size_t)ASN1_STRING_length(v);
            if (nb >= *pNbSubAltNames || utilise + lg + 1 > place) {
                code = PARAMETRE_INVALIDE;
                break;
            }
            memcpy(pNameSubAltName + utilise, ASN1_STRING_get0_data(v), lg);
            pNameSubAltName[utilise + lg] = 0;
            utilise += lg + 1;
            pGeneralNameSubAltName[nb++] = (uint8_t)type;
            lg_san += (size_t)snprintf(pX509->Cert_Ext_SubjectAltName + lg_san, lg_san < 256 ? 256 - lg_san : 0,
                                       "%s%s%.*s", lg_san ? ", " : "", prefixe, (int)lg, ASN1_STRING_get0_data(v));
            if (lg_san > 256)
                lg_san = 256;
        }
        if (code == OK) {
            *pNbSubAltNames = (uint16_t)nb;
            *pNameSubAltNameLen = (uint16_t)utilise;
        }
        X509_get0_signature(&signature, &algo, x);
        oid(CHAMP(pX509->Cert_SignatureAlgorithm), algorithme(algo));
        octets(CHAMP(pX509->Cert_SignatureValue), signature);
        OPENSSL_free(serie);
        BN_free(numero);
        BN_free(n);
        BN_free(e);
        EXTENDED_KEY_USAGE_free(eku);
        PKEY_USAGE_PERIOD_free(periode);
        CERTIFICATEPOLICIES_free(politiques);
        BASIC_CONSTRAINTS_free(contraintes);
        GENERAL_NAMES_free(noms);
    }
    X509_free(x);
    return (uint16_t)code;
}

/* ---- Workstation ---- */

EXPORT uint16_t CPS_InformationPoste(uint16_t NumSession, uint16_t *pLgInfosPoste, CPS_InfosPoste *pInfosPoste,
                                     CPS_StatusService *pS)
{
    struct session *s = NULL;
    struct utsname u;
    int code = debut(NumSession, CPS_INFOSPOSTE, pS, NULL, 0, &s);
    if (code == OK && (!pLgInfosPoste || !pInfosPoste || *pLgInfosPoste < sizeof(CPS_InfosPoste)))
        code = PARAMETRE_INVALIDE;
    if (code == OK && uname(&u) != 0)
        code = ERREUR_INTERNE;
    if (code == OK) {
        memset(pInfosPoste, 0, sizeof *pInfosPoste);
        TEXTE(pInfosPoste->TypeOS, u.sysname);
        TEXTE(pInfosPoste->VersionOS, u.release);
        TEXTE(pInfosPoste->TypeMachine, u.machine);
        pInfosPoste->NombreComposants = 1;
        TEXTE(pInfosPoste->VersionComposant[0], "libcpsw32.so (stand-in) 1.0");
        /* no GALSS.INI: the stand-in has no reader configuration */
        pInfosPoste->LgFichierGALSSINI = 0;
        pInfosPoste->LgBufferFichierGALSSINI = (uint16_t)(*pLgInfosPoste - offsetof(CPS_InfosPoste, FichierGALSSINI));
        *pLgInfosPoste = sizeof(CPS_InfosPoste);
    }
    return (uint16_t)code;
}
