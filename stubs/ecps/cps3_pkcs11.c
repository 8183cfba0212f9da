/*
 * Stand-in for the e-CPS card's PKCS#11 library (cps3_pkcs11_w32.dll), loaded by
 * LibDMP's IGC_CPS.Get_CPS_SLOTS under that name.
 *
 * The test professional's card is a token of Debian's softhsm2 (see setup.sh): this
 * module passes every PKCS#11 call on to libsofthsm2.so, except C_GetSlotList, which,
 * like a card reader, lists only the slots that hold a card, i.e. an initialised token
 * (softhsm2 always adds an empty, uninitialised token after the initialised ones).
 *
 * libsofthsm2.so is taken from ECPS_SOFTHSM2_LIB, else /usr/lib/softhsm/libsofthsm2.so;
 * the token folder from softhsm2's own SOFTHSM2_CONF.
 */
#include <dlfcn.h>
#include <stdlib.h>
#include <p11-kit/pkcs11.h>

#define SOFTHSM2_LIB_DEFAUT "/usr/lib/softhsm/libsofthsm2.so"

static void *s_module = NULL;
static CK_FUNCTION_LIST_PTR s_softhsm = NULL;   /* liste des fonctions de softhsm2 */
static CK_FUNCTION_LIST s_liste;                /* copie avec C_GetSlotList remplacée */

static CK_RV Lecteur_GetSlotList(CK_BBOOL tokenPresent, CK_SLOT_ID_PTR pSlotList, CK_ULONG_PTR pulCount);

/* Charge softhsm2 et prépare la liste des fonctions transmises. */
static CK_RV Charger(void)
{
    CK_C_GetFunctionList getFunctionList;
    const char *chemin;
    CK_RV rv;

    if (s_softhsm != NULL) return CKR_OK;

    chemin = getenv("ECPS_SOFTHSM2_LIB");
    if (chemin == NULL || chemin[0] == '\0') chemin = SOFTHSM2_LIB_DEFAUT;

    s_module = dlopen(chemin, RTLD_NOW | RTLD_LOCAL);
    if (s_module == NULL) return CKR_GENERAL_ERROR;

    getFunctionList = (CK_C_GetFunctionList)dlsym(s_module, "C_GetFunctionList");
    if (getFunctionList == NULL) return CKR_GENERAL_ERROR;

    rv = getFunctionList(&s_softhsm);
    if (rv != CKR_OK) { s_softhsm = NULL; return rv; }

    s_liste = *s_softhsm;
    s_liste.C_GetFunctionList = C_GetFunctionList;
    s_liste.C_GetSlotList = Lecteur_GetSlotList;
    return CKR_OK;
}

CK_RV C_GetFunctionList(CK_FUNCTION_LIST_PTR_PTR ppFunctionList)
{
    CK_RV rv;

    if (ppFunctionList == NULL) return CKR_ARGUMENTS_BAD;
    rv = Charger();
    if (rv != CKR_OK) return rv;
    *ppFunctionList = &s_liste;
    return CKR_OK;
}

/* Un emplacement tient une carte quand son jeton est initialisé. */
static int CartePresente(CK_SLOT_ID slot)
{
    CK_TOKEN_INFO infos;

    if (s_softhsm->C_GetTokenInfo(slot, &infos) != CKR_OK) return 0;
    return (infos.flags & CKF_TOKEN_INITIALIZED) != 0;
}

static CK_RV Lecteur_GetSlotList(CK_BBOOL tokenPresent, CK_SLOT_ID_PTR pSlotList, CK_ULONG_PTR pulCount)
{
    CK_SLOT_ID *tous;
    CK_ULONG nb = 0, nbCartes = 0, i;
    CK_RV rv;

    if (pulCount == NULL) return CKR_ARGUMENTS_BAD;

    rv = s_softhsm->C_GetSlotList(tokenPresent, NULL, &nb);
    if (rv != CKR_OK) return rv;

    tous = calloc(nb ? nb : 1, sizeof(CK_SLOT_ID));
    if (tous == NULL) return CKR_HOST_MEMORY;
    rv = s_softhsm->C_GetSlotList(tokenPresent, tous, &nb);
    if (rv != CKR_OK) { free(tous); return rv; }

    for (i = 0; i < nb; i++)
        if (CartePresente(tous[i])) tous[nbCartes++] = tous[i];

    if (pSlotList == NULL)
        rv = CKR_OK;
    else if (*pulCount < nbCartes)
        rv = CKR_BUFFER_TOO_SMALL;
    else
    {
        for (i = 0; i < nbCartes; i++) pSlotList[i] = tous[i];
        rv = CKR_OK;
    }
    *pulCount = nbCartes;
    free(tous);
    return rv;
}
