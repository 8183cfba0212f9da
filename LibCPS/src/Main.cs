/*
 * Declares managed bindings for the native cpsw32.dll card API: enums for return codes, card
 * states, situation file states and API numbers, an exception that turns a return code into a
 * French message, a class of P/Invoke entry points, and fixed-layout structs that the native
 * functions fill. A caller opens a session with CPS_OuvertureSession and passes the returned
 * session number to the later calls. Each call returns a CodeErreurCPS, and a non-OK code can be
 * wrapped in ExceptionCPS. Each import also takes a CPS_StatusService by reference for its
 * execution report, and most report the card state through an out EtatCarte. The structs use
 * single-byte fixed-width character fields so their sizes match the native records byte for byte.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace LibCPS
{
    #region Enumerations
    /// <summary>
    /// Return type of every import. The ushort base makes the marshaller read the native return as
    /// a 16-bit value. Codes 0x00 to 0x14 are contiguous, then come 0x80, 0xFF and 0xFFFF. A
    /// returned number outside these names still converts to the enum, and ExceptionCPS.GetLibelle
    /// then gives the AUTRE_ERREUR text.
    /// </summary>
    public enum CodeErreurCPS : ushort
    {
        OK = 0x00,
        CARTE_CHANGEE = 0x01,
        LECTEUR_INVALIDE = 0x02,
        SESSION_NON_OUVERTE = 0x03,
        SESSION_EXISTANTE = 0x04,
        LECTEUR_MUET = 0x05,
        PROBLEME_PROTOCOLE = 0x06,
        CARTE_MUETTE = 0x07,
        ABSENCE_CARTE = 0x08,
        CARTE_INVALIDE = 0x09,
        BLOCAGE_CARTE = 0x0A,
        CODE_NON_PRESENTE = 0x0B,
        CARTE_INCOMPATIBLE = 0x0C,
        OCCUPATION_RESSOURCE = 0x0D,
        RESSOURCES_INSUFFISANTES = 0x0E,
        PARAMETRE_INVALIDE = 0x0F,
        ERREUR_INTERNE = 0x10,
        INVALIDATION_CARTE = 0x11,
        INVALIDATION_FICHIER = 0x12,
        ERR_OPEN_INI = 0x13,
        ERR_READ_INI = 0x14,
        VERIF_GALSS = 0x80,
        RESULTAT_INCORRECT = 0xFF,
        AUTRE_ERREUR = 0xFFFF
    };

    /// <summary>
    /// Card state written through the out EtatCarte parameters. Values run from 1 to 5 and there is
    /// no zero member, so a zero state has no name and prints as the bare number 0.
    /// </summary>
    public enum EtatCarte : ushort
    {
        ETAT_INSERTION = 1,
        ETAT_UTILISATION = 2,
        ETAT_BLOQUAGE = 3,
        ETAT_RETRAIT = 4,
        ETAT_INITIALISATION = 5
    };

    /// <summary>
    /// State of a situation file as returned by CPS_LecSituationPS. The numbering skips 2, so a 2
    /// from the native side would print as a number rather than a name.
    /// </summary>
    public enum EtatFichierSitPS : ushort
    {
        INVALIDATION_FICHIER = 0,
        VALIDATION_FICHIER = 1,
        INVALIDATION_STRUCTURE = 3
    }

    /// <summary>
    /// Identifies the native API that raised an error, as stored in CPS_StatusService.NumAPI. The
    /// byte base makes that field occupy exactly one byte in the sequential layout. Values 0 to 37
    /// are contiguous.
    /// </summary>
    public enum NumAPI : byte
    {
        CPS_OUVERTURE = 0,
        CPS_FERMETURE = 1,
        CPS_INTROCARTE = 2,
        CPS_RETRAITCARTE = 3,
        CPS_INFOSCARTE = 4,
        CPS_INFOSPORTEUR = 5,
        CPS_INFOSPS = 6,
        CPS_PRESCODE = 7,
        CPS_CALCAUTHEN = 8,
        CPS_VERIFAUTHEN = 9,
        CPS_MODIFCODE = 10,
        CPS_GENEREDEFIAU = 11,
        CPS_CALCSIGN = 12,
        CPS_CONDENSEMESS = 13,
        CPS_VERIFACCRED = 14,
        CPS_VERIFSIGN = 15,
        CPS_RECYCLECODE = 16,
        CPS_TESTSESSION = 17,
        CPS_TESTPRESCARTE = 18,
        CPS_LECSITPS = 19,
        CPS_DIRSITPS = 20,
        CPS_INFOSPS2 = 21,
        CPS_CALAUTHENSPE = 22,
        CPS_CALAUTHSIT = 23,
        CPS_CONDENSEFIC = 24,
        CPS_CALSIGNSPE = 25,
        CPS_CALSIGNSIT = 26,
        CPS_GENECLESESS = 27,
        CPS_RECEPTCLESES = 28,
        CPS_CALCAUTHEN2 = 29,
        CPS_CALCSIGN2 = 30,
        CPS_VERIFAUT2 = 31,
        CPS_VERIFSIGN2 = 32,
        CPS_LECTX509 = 33,
        CPS_VERIFX509 = 34,
        CPS_INTERX509CPS = 35,
        CPS_GENEALEACPS = 36,
        CPS_INFOSPOSTE = 37
    };
    #endregion

    /// <summary>
    /// Exception carrying a CodeErreurCPS. Its message comes either from the static code-to-text
    /// table or from the caller, and CodeErreur exposes the code for callers that branch on it
    /// rather than on the text.
    /// </summary>
    public class ExceptionCPS: ApplicationException
    {
        #region Attributes
        // Members
        private CodeErreurCPS m_CodErr;
        
        // Static members
        private static SortedDictionary <CodeErreurCPS, string> s_TabLib;
        #endregion

        #region Construction
        // static construction
        static ExceptionCPS()
        {
            // The static constructor runs before the first use of GetLibelle, including the call
            // inside the first constructor's base initializer, so the table is already full when
            // any message is looked up. Each of the 24 named codes gets an entry here, and nothing
            // else in the class writes to the table.
            s_TabLib = new SortedDictionary <CodeErreurCPS, string> ();
            s_TabLib [CodeErreurCPS.OK] = "OK";
            s_TabLib [CodeErreurCPS.CARTE_CHANGEE] = "L'état de la carte a été modifié depuis le dernier accès,~neffectuer une <Introduction carte>";
            s_TabLib [CodeErreurCPS.LECTEUR_INVALIDE] = "Le lecteur de la carte CPS spécifié n'est pas défini dans le fichier de configuration (GALSS.INI).";
            s_TabLib [CodeErreurCPS.SESSION_NON_OUVERTE] = "L'application doit ouvrir une session.";
            s_TabLib [CodeErreurCPS.SESSION_EXISTANTE] = "Une session est déjà ouverte pour ce nom d'application sur ce lecteur.";
            s_TabLib [CodeErreurCPS.LECTEUR_MUET] = "Pas de réponse du lecteur (en panne, hors tension, déconnecté, mal configuré ...).";
            s_TabLib [CodeErreurCPS.PROBLEME_PROTOCOLE] = "Erreur de protocole (port série, liaison physique, dépassement du temps...).";
            s_TabLib [CodeErreurCPS.CARTE_MUETTE] = "Pas de réponse de la carte (muette, en panne, hors tension ...)";
            s_TabLib [CodeErreurCPS.ABSENCE_CARTE] = "Il n'y a pas de carte dans le lecteur, elle est mal enfoncée....";
            s_TabLib [CodeErreurCPS.CARTE_INVALIDE] = "Cette carte ne peut être traitée par les services <CPS> ou le lecteur.";
            s_TabLib [CodeErreurCPS.BLOCAGE_CARTE] = "Carte bloquée par N présentations erronées du code porteur.";
            s_TabLib [CodeErreurCPS.CODE_NON_PRESENTE] = "Le code porteur doit avoir été correctement présenté pour exécuter ce service";
            s_TabLib [CodeErreurCPS.CARTE_INCOMPATIBLE] = "La carte n'est pas prévue pour ce service (clé absente, application interdite...)";
            s_TabLib [CodeErreurCPS.OCCUPATION_RESSOURCE] = "La ressource lecteur est occupée par une autre application, le service ne peut être rendu.. ";
            s_TabLib [CodeErreurCPS.RESSOURCES_INSUFFISANTES] = "Le système de gestion des ressources est sous dimensionné (allocation mémoire,....).";
            s_TabLib [CodeErreurCPS.PARAMETRE_INVALIDE] = "Les APIs ont détecté une erreur dans la liste ou le contenu des paramètres.";
            s_TabLib [CodeErreurCPS.ERREUR_INTERNE] = "Les APIs ont détecté une erreur interne (bogue). ";
            s_TabLib[CodeErreurCPS.INVALIDATION_CARTE] = "La carte est invalidée.";
            s_TabLib[CodeErreurCPS.INVALIDATION_FICHIER] = "Le fichier est invalidé.";
            s_TabLib[CodeErreurCPS.ERR_OPEN_INI] = "Problème d'ouverture du fichier GALSS.INI.";
            s_TabLib[CodeErreurCPS.ERR_READ_INI] = "Problème de lecture du fichier GALSS.INI.";
            s_TabLib[CodeErreurCPS.VERIF_GALSS] = "Fichier GALSS.INI à vérifier.";
            s_TabLib [CodeErreurCPS.RESULTAT_INCORRECT] = "L'execution du service s'est déroulé avec succès mais le résultat est incorrect.";
            // Besides being a code of its own, this entry is the fallback text that GetLibelle
            // returns for any code with no entry.
            s_TabLib [CodeErreurCPS.AUTRE_ERREUR] = "Erreur non repertoriee.";
        }

        /// <summary>
        /// The message is taken from the table. For example, new
        /// ExceptionCPS(CodeErreurCPS.ABSENCE_CARTE) gets the ABSENCE_CARTE text, and CodeErreur
        /// returns ABSENCE_CARTE (0x08).
        /// </summary>
        public ExceptionCPS(CodeErreurCPS CodErr) : base (GetLibelle (CodErr))
        {
            m_CodErr = CodErr;
        }
        /// <summary>
        /// Keeps the code but uses the caller's text as the message, bypassing the table entirely.
        /// </summary>
        public ExceptionCPS(CodeErreurCPS CodErr, string Message) : base (Message)
        {
            m_CodErr = CodErr;
        }
        #endregion

        #region Static methods
        /// <summary>
        /// Checks ContainsKey before indexing because the SortedDictionary indexer throws
        /// KeyNotFoundException for a missing key. For example, (CodeErreurCPS)0x15 has no entry
        /// and yields the "Erreur non repertoriee." text instead of throwing.
        /// </summary>
        public static string GetLibelle (CodeErreurCPS Code)
        {
            if (! s_TabLib.ContainsKey (Code))
                return s_TabLib [CodeErreurCPS.AUTRE_ERREUR];
            else
                return s_TabLib [Code];
        }
        #endregion

        #region Properties
        /// <summary>
        /// Read-only and set only by the two constructors, so it always reflects the code the
        /// exception was built with.
        /// </summary>
        public CodeErreurCPS CodeErreur
        {
            get
            {  return m_CodErr ;}
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Builds a three-line dump. The code prints by enum name, or as its number when it has
        /// none. TargetSite is null until the exception has been thrown, and concatenating null
        /// leaves the Source line empty after the colon.
        /// </summary>
        public override string ToString()
        {
            StringBuilder strDesc = new StringBuilder();
            strDesc.AppendLine("[Exception] Code    : " + CodeErreur);
            strDesc.AppendLine("            Source  : " + this.TargetSite);
            strDesc.AppendLine("            Message : " + this.Message);
            return strDesc.ToString();
        }
        #endregion
    }

    /// <summary>
    /// Holds only P/Invoke declarations and no state, so the caller keeps the session number and
    /// passes it to each call.
    /// </summary>
    public class CPS
    {
        /// <summary>
        /// Library name shared by every import except CPS_OuvertureSession, which spells the same
        /// name as a literal; renaming the library means changing both places.
        /// </summary>
        protected const string LIBCPS = "cpsw32.dll";
        /// <summary>
        /// Opens a session for a resource name and an application name and returns its number
        /// through pNumSession. Every later import except CPS_TestPresenceCarte takes that number.
        /// Both strings use the default ANSI marshalling of DllImport, the same one-byte encoding
        /// that the explicit LPStr attributes request elsewhere.
        /// </summary>
        [DllImport("cpsw32.dll")]
        public static extern CodeErreurCPS CPS_OuvertureSession(string pNomRessource,
                                                                string pNomAppli,
                                                                ref CPS_StatusService pStatusService,
                                                                out UInt16 pNumSession, out byte pFU);
        /// <summary>
        /// Closes the session numbered NumSession. It reports no card state, only the return code
        /// and the status block.
        /// </summary>
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_FermetureSession(UInt16 NumSession, ref CPS_StatusService pStatusService);
        /// <summary>
        /// Forces both names to LPStr, one byte per character with a terminator, matching how
        /// CPS_OuvertureSession receives them.
        /// </summary>
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_TestSession(UInt16 NumSession, ref CPS_StatusService pStatusService,
                                                       [MarshalAs(UnmanagedType.LPStr)]string pNomRessource,
                                                                    [MarshalAs(UnmanagedType.LPStr)]string pNomAppli);
        /// <summary>
        /// pATR is a byte array, which is blittable and pinned for the call, so bytes written by
        /// the native side land directly in the caller's array. pLg_ATR is passed by reference so
        /// its value can change across the call. Delai is passed through unchanged.
        /// </summary>
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_IntroductionCarte(UInt16 NumSession, UInt16 Delai, ref CPS_StatusService pStatusService,
                                                        out EtatCarte pEtatCarte, ref UInt16 pLg_ATR, Byte[] pATR);
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_RetraitCarte(UInt16 NumSession, UInt16 Delai, ref CPS_StatusService pStatusService,
                                                        out EtatCarte pEtatCarte);
        /// <summary>
        /// Unlike the other card calls, this one takes Connex and OptionCode instead of a session
        /// number. It receives the ATR through ref byte, so the caller passes a reference to the
        /// first element of a buffer that is large enough.
        /// </summary>
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_TestPresenceCarte(UInt16 Connex, byte OptionCode, ref CPS_StatusService pStatusService,
                                                                out EtatCarte pEtatCarte, ref UInt16 pLgATR, ref byte pATR);
        /// <summary>
        /// The struct is passed by reference and marshalled in and back out. On return, each char
        /// array therefore holds exactly its SizeConst characters.
        /// </summary>
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_InformationsCarte(UInt16 NumSession, ref CPS_InfosCarte pIC, 
                                                                 ref CPS_StatusService pStatusService, 
                                                                 out EtatCarte pEtatCarte);
        /// <summary>
        /// As the note on CPS_InfosPorteur says, the holder code must first have been presented
        /// through CPS_PresCodePorteur. This is the call order to keep when changing the callers.
        /// </summary>
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_InformationsPorteur(UInt16 NumSession, ref CPS_InfosPorteur pIP,
                                                                ref CPS_StatusService pStatusService, out EtatCarte pEtatCarte);
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_InformationsPS(UInt16 NumSession, ref CPS_InfosPS pI, ref CPS_StatusService pS,
                                                              out EtatCarte pEtatCarte);
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_InformationsPS2(UInt16 NumSession, ref CPS_InfosPS2 pI, ref CPS_StatusService pS,
                                                               out EtatCarte pEtatCarte);
        /// <summary>
        /// NumStPS selects which situation to read. The file state comes back through
        /// pEtatFicSituation as an EtatFichierSitPS, and the record comes back in the
        /// CPS_SituationPS passed by reference.
        /// </summary>
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_LecSituationPS(UInt16 NumSession, UInt16 NumStPS, out EtatFichierSitPS pEtatFicSituation,
                                                              ref CPS_SituationPS pI, ref CPS_StatusService pS, out EtatCarte pEtatCarte);
        /// <summary>
        /// Reports a count through pNb_SitExistantes and fills a CPS_Num_ST_PS. Its parameter names
        /// match the NumStPS argument that CPS_LecSituationPS and the situation signing calls take.
        /// </summary>
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_DirSituationPS(UInt16 NumSession, out UInt16 pNb_SitExistantes, ref CPS_Num_ST_PS pNum_ST_PS,
                                                              ref CPS_StatusService pS, out EtatCarte pEtatCarte);
        /// <summary>
        /// Sends the holder code as an LPStr string, with the marshaller appending the terminator.
        /// CPS_ModifCodePorteur and CPS_RecycleCodePorteur instead take raw bytes through ref byte,
        /// so their callers must build those buffers themselves.
        /// </summary>
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_PresCodePorteur(UInt16 NumSession, [MarshalAs(UnmanagedType.LPStr)]string pCodePorteur,
                                                               ref CPS_StatusService pStatusService, out EtatCarte pEtatCarte);
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_ModifCodePorteur(UInt16 NumSession, ref byte pCodePorteur, ref byte pNouveauCode,
                                                               ref CPS_StatusService pStatusService, out EtatCarte pEtatCarte);
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_RecycleCodePorteur(UInt16 NumSession, ref byte pSuperCode, ref byte pCodePorteur,
                                                               ref CPS_StatusService pStatusService, out EtatCarte pEtatCarte);
        /// <summary>
        /// This pattern is shared by the byte-buffer imports that follow. An input buffer is passed
        /// as a reference to its first byte with its length by value. An output buffer is passed
        /// the same way with its length as ref ushort, so that value can change across the call.
        /// Only a pointer to the first byte crosses over, so the caller must size each output
        /// array.
        /// </summary>
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_GenereDefiAuthen(UInt16 NumSession, ref ushort pLgDefi, ref byte pDefi, 
                                                                ref CPS_StatusService pStatusService);
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_CalculAuthen(UInt16 NumSession, ushort LgDefi, ref byte pDefi, ref ushort pLgAuthen,
                                                            ref byte pAuthen, ref CPS_StatusService pStatusService, out EtatCarte pEtatCarte);
        /// <summary>
        /// pAlgorithme is passed by reference, so the native side may read or change it. The digest
        /// buffer and its length have the same shape as the LgCondensat/pCondensat pair that the
        /// signing imports accept.
        /// </summary>
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_CondenseMessage(UInt16 NumSession, ref ushort pLgCondensat, ref byte pCondensat, 
                                                               ref ushort pAlgorithme, ushort LgMessage, ref byte pMessage,
                                                               ref CPS_StatusService pStatusService);
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_CalculSign(UInt16 NumSession, ushort LgCondensat, ref byte pCondensat,
                                                          ref ushort pLgSign, ref byte pSign, ref CPS_StatusService pStatusService,
                                                          out EtatCarte pEtatCarte);
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_VerifAccreditation(UInt16 NumSession, ushort LgD_Accreditation, ref byte pD_Accreditation,
                                                                  ushort LgP_Accreditation, ref byte pP_Accreditation,
                                                                  ref CPS_StatusService pStatusService);
        /// <summary>
        /// Like CPS_VerifSign, this takes the P_Accreditation buffer plus the data to check. It
        /// returns pTypeVerif and pDonneesInt by reference, with pLgDonneesInt as the length of the
        /// latter. It reports no card state.
        /// </summary>
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_VerifAuthen(UInt16 NumSession, ushort LgP_Accreditation, ref byte pP_Accreditation,
                                                           ushort pLgDefi, ref byte pDefi, ushort LgAuthen, ref byte pAuthen,
                                                           ref ushort pTypeVerif, ref ushort pLgDonneesInt, ref byte pDonneesInt,
                                                           ref CPS_StatusService pStatusService);
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_VerifSign(UInt16 NumSession, ushort LgP_Accreditation, ref byte pP_Accreditation,
                                                         ushort LgCondensat, ref byte pCondensat, ushort LgSign, ref byte pSign,
                                                         ref ushort pTypeVerif, ref ushort pLgDonneesInt, ref byte pDonneesInt,
                                                         ref CPS_StatusService pStatusService);
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_CalculAuthenSpecialite(UInt16 NumSession, ushort LgDefi, ref byte pDefi, ref ushort pLgAuthen,
                                                                      ref byte pAuthen, ref CPS_StatusService pStatusService,
                                                                      out EtatCarte pEtatCarte);
        /// <summary>
        /// The Situation variants add a situation number and take pEtatFicSituation as ref ushort
        /// rather than the EtatFichierSitPS enum used by CPS_LecSituationPS. The caller therefore
        /// compares the raw values 0, 1 or 3 itself.
        /// </summary>
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_CalculAuthenSituation(UInt16 NumSession, ushort NumStPS, ref ushort pEtatFicSituation,
                                                                     ushort LgDefi, ref byte pDefi, ref ushort pLgAuthen, ref byte pAuthen,
                                                                     ref CPS_StatusService pStatusService, out EtatCarte pEtatCarte);
        /// <summary>
        /// Digests a file named by path instead of an in-memory buffer. The path is marshalled as a
        /// one-byte-per-character string.
        /// </summary>
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_CondenseFichier(UInt16 NumSession, ref ushort pLgCondensat, ref byte pCondensat,
                                                               ref ushort pAlgorithme, [MarshalAs(UnmanagedType.LPStr)]string pNomFichier,
                                                               ref CPS_StatusService pStatusService);
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_CalculSignSpecialite(UInt16 NumSession, ushort LgCondensat, ref byte pCondensat,
                                                                    ref ushort pLgSign, ref byte pSign, ref CPS_StatusService pStatusService,
                                                                    out EtatCarte pEtatCarte);
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_CalculSignSituation(UInt16 NumSession, ushort NumStPS, ref ushort pEtatFicSituation,
                                                                    ushort LgCondensat, ref byte pCondensat, ref ushort pLgSign, ref byte pSign,
                                                                    ref CPS_StatusService pStatusService, out EtatCarte pEtatCarte);
        /// <summary>
        /// Both key buffers are ref byte into caller arrays, but only pLgCleChiffree carries a
        /// length. The pCleClaire buffer must therefore already be large enough for whatever the
        /// native side writes.
        /// </summary>
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_GenereCleSession(UInt16 NumSession, ref byte pCleClaire, ref byte pCleChiffree,
                                                                ref ushort pLgCleChiffree, ref CPS_StatusService pStatusService,
                                                                out EtatCarte pEtatCarte);
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_ReceptionCleSession(UInt16 NumSession, ref byte pCleChiffree, ushort LgCleChiffree,
                                                                    ref byte pCleClaire, ref CPS_StatusService pStatusService,
                                                                    out EtatCarte pEtatCarte);
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_CalculAuthen2(UInt16 NumSession, ushort LgDefi, ref byte pDefi, ref ushort pLgAuthen,
                                                             ref byte pAuthen, ref CPS_StatusService pS, out EtatCarte pEtatCarte);
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_CalculSign2(UInt16 NumSession, ushort LgCondensat, ref byte pCondensat,
                                                            ref ushort pLgSign, ref byte pSign, ref CPS_StatusService pS,
                                                            out EtatCarte pEtatCarte);
        /// <summary>
        /// The numbered-2 verifiers check against an X.509 value given as LengthX509/pValueX509,
        /// instead of the P_Accreditation buffer that CPS_VerifAuthen and CPS_VerifSign use.
        /// </summary>
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_VerifAuthen2(UInt16 NumSession, ushort LengthX509, ref byte pValueX509, ushort LgDefi,
                                                            ref byte pDefi, ushort LgAuthen, ref byte pAuthen, ref CPS_StatusService pS);
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_VerifSign2(UInt16 NumSession, ushort LengthX509, ref byte pValueX509, ushort LgCondensat,
                                                          ref byte pCondensat, ushort LgSign, ref byte pSign, ref CPS_StatusService pS);
        /// <summary>
        /// TypeCle is passed by value. The certificate length travels through pLengthX509 by
        /// reference and the bytes go into the buffer starting at pValueX509. These are the same
        /// shapes that CPS_VerificationX509 and CPS_InterpretationX509_CPS take as input.
        /// </summary>
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_LectureX509(UInt16 NumSession, ushort TypeCle, ref ushort pLengthX509,
                                                           ref byte pValueX509, ref CPS_StatusService pS, out EtatCarte pEtatCarte);
        /// <summary>
        /// Checks the certificate against the CA_PublicKey_Mod and CA_PublicKey_Exp buffers, each
        /// with its own length passed by value.
        /// </summary>
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_VerificationX509(UInt16 NumSession, ushort LengthX509, ref byte pValueX509,
                                                                ushort LenCA_PublicKey_Mod, ref byte pCA_PublicKey_Mod,
                                                                ushort LenCA_PublicKey_Exp, ref byte pCA_PublicKey_Exp,
                                                                ref CPS_StatusService pS);
        /// <summary>
        /// Fills a CPS_InfosX509 and reports a count through pNbSubAltNames. The name data comes
        /// back through caller-sized byte buffers, with pNameSubAltNameLen passed by reference.
        /// </summary>
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_InterpretationX509_CPS(ushort NumSession, ushort LengthX509, ref byte pCertificatX509,
                                                                      ref CPS_InfosX509 pX509, ref ushort pNbSubAltNames,
                                                                      ref byte pNameSubAltName, ref ushort pNameSubAltNameLen,
                                                                      ref byte pGeneralNameSubAltName, 
                                                                      ref CPS_StatusService pS);
        /// <summary>
        /// LgAleaCPS is passed by value, so the caller fixes how many bytes to request, and the
        /// pAleaCPS buffer must hold at least that many.
        /// </summary>
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_Genere_Alea_CPS(ushort NumSession, ushort LgAleaCPS, ref byte pAleaCPS,
                                                               ref CPS_StatusService pS, out EtatCarte pEtatCarte);
        /// <summary>
        /// Passes both the CPS_InfosPoste struct and its length pLgInfosPoste by reference.
        /// </summary>
        [DllImport(LIBCPS)]
        public static extern CodeErreurCPS CPS_InformationPoste(ushort NumSession, ref ushort pLgInfosPoste, ref CPS_InfosPoste pInfosPoste,
                                                               ref CPS_StatusService pS);
    }
    #region API structures
    //---------------------------------------------------------------------------------------
    // Résultat des API et rapport d'exécution.
    //
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
    public struct CPS_StatusService
    {
        /// <summary>
        /// Fields are laid out sequentially in declaration order, so their order and types must
        /// stay exactly as the native report expects; reordering them would misread every status.
        /// </summary>
        public UInt16 NumVersionAPIs;       // Numéro de la version du kit
        public UInt16 NumVersionAPI;        // Numéro de la version de l'API
        public NumAPI NumAPI;               // Numéro de l'API à l'origine des erreurs
        
        public Status StatusAPI;            // Compte-rendu d'exécution des API
        /// <summary>
        /// The four lower status words come from separate layers and are kept as raw numbers. Only
        /// StatusCarte gets hex formatting in ToString.
        /// </summary>
        public UInt16 StatusGestionnaire;
        public UInt16 StatusInterne;
        public UInt16 StatusLecteur;
        public UInt16 StatusCarte;

        /// <summary>
        /// Writes one line per field, with versions and statuses in decimal and NumAPI by name.
        /// StatusCarte is lowercase hex padded to at least two digits: 5 gives "05" and 0x9000
        /// gives "9000". The last line uses Append, so there is no trailing newline.
        /// </summary>
        public override string ToString()
        {
            StringBuilder strDesc = new StringBuilder ();
            strDesc.AppendLine ("NumVersionAPIs     : " + NumVersionAPIs);
            strDesc.AppendLine ("NumVersionAPI      : " + NumVersionAPI);
            strDesc.AppendLine ("NumAPI             : " + NumAPI);
            strDesc.AppendLine ("StatusAPI          : " + StatusAPI);
            strDesc.AppendLine ("StatusGestionnaire : " + StatusGestionnaire);
            strDesc.AppendLine ("StatusInterne      : " + StatusInterne);
            strDesc.AppendLine ("StatusLecteur      : " + StatusLecteur);
            strDesc.Append ("StatusCarte        : " + String.Format ("{0:x2}", StatusCarte));
            return strDesc.ToString();
        }
    }

    //----------------------------------------------------------------------------------------
    // Informations sur la carte : structure des informations carte CPS pour l'API
    // CPS_InformationsCarte
    //
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
    public struct CPS_InfosCarte
    {
        // Identifiant de l'émetteur de la carte
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public char[] IdEmetteur;
        // Identifiant logique de la carte
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public char[] IdCarteLog;
        // Categorie de carte
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] CategorieCarte;
        // Date de début de validité de la carte
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] DateEmis;
        // Date de fin de validité de la carte
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] DateFinVal;

        /// <summary>
        /// new string copies each array whole, so any trailing padding or terminator characters
        /// stay in the text, and a null array gives an empty string instead of throwing. Under
        /// CharSet.Ansi each char is one byte, so the record is 11 + 10 + 2 + 8 + 8 = 39 bytes.
        /// </summary>
        public override string ToString()
        {
            StringBuilder strDesc = new StringBuilder();
            strDesc.AppendLine("IdEmetteur     : " + new string(IdEmetteur));
            strDesc.AppendLine("IdCarteLog     : " + new string(IdCarteLog));
            strDesc.AppendLine("CategorieCarte : " + new string(CategorieCarte));
            strDesc.AppendLine("DateEmis       : " + new string(DateEmis));
            strDesc.Append    ("DateFinVal     : " + new string(DateFinVal));
            return strDesc.ToString();
        }
    }

    //----------------------------------------------------------------------------------------
    // Informations sur le porteur (titulaire de la carte)
    // Ces informations ne sont disponibles que si le code est présenté
    // (fonction CPS_PresCodePorteur).
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
    public struct CPS_InfosPorteur
    {
        /// <summary>
        /// With one byte per char and no padding between byte fields, the record is 2 + 6×27 + 4×2
        /// = 172 bytes. Changing any SizeConst shifts every field after it.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] CodeCivilite;        // Code civilité du titulaire.
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 27)]
        public char[] NomPatronym;         // Nom patronymique du titulaire.
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 27)]
        public char[] NomMarital;          // Nom marital du titulaire.
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 27)]
        public char[] Prenom1;             // Premier prénom.
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 27)]
        public char[] Prenom2;             // Deuxième prénom.
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 27)]
        public char[] Prenom3;             // Troisième prénom.
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 27)]
        public char[] PrenomUsuel;         // Prénom usuel.
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] CodeLangue1;         // 4 codes langues.
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] CodeLangue2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] CodeLangue3;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] CodeLangue4;

        /// <summary>
        /// Renders the struct the same way as CPS_InfosCarte.ToString, keeping fixed-width padding
        /// in each value and ending without a newline.
        /// </summary>
        public override string ToString()
        {
            StringBuilder strDesc = new StringBuilder();
            strDesc.AppendLine("CodeCivilite : " + new string(CodeCivilite));
            strDesc.AppendLine("NomPatronym  : " + new string(NomPatronym));
            strDesc.AppendLine("NomMarital   : " + new string(NomMarital));
            strDesc.AppendLine("Prenom1      : " + new string(Prenom1));
            strDesc.AppendLine("Prenom2      : " + new string(Prenom2));
            strDesc.AppendLine("Prenom3      : " + new string(Prenom3));
            strDesc.AppendLine("PrenomUsuel  : " + new string(PrenomUsuel));
            strDesc.AppendLine("CodeLangue1  : " + new string(CodeLangue1));
            strDesc.AppendLine("CodeLangue2  : " + new string(CodeLangue2));
            strDesc.AppendLine("CodeLangue3  : " + new string(CodeLangue3));
            strDesc.Append    ("CodeLangue4  : " + new string(CodeLangue4));
            return strDesc.ToString();
        }
    }

    //---------------------------------------------------------------------------------------
    // Informations sur les professionnels de santé 
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
    public struct CPS_InfosPS
    {
        /// <summary>
        /// Sequential layout places fields in declaration order. The first six fields take 2 + 8 +
        /// 31 + 2 + 2 + 27 = 72 bytes, and the seven two-character codes add 14, for 86 bytes in
        /// all.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] TypeCarte;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] ModeleCarte;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        public char[] IdNatPS;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] CodeProfession;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] CodeMetier;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 27)]
        public char[] NomExerc;         // Nom effectif d'exercice
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] SpecQual;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] DiscipPart1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] DiscipPart2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] DiscipSpec;    
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] SitProf;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] AttribComp1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] AttribComp2;

        /// <summary>
        /// Uses the same whole-array rendering as the other structs, so a value shorter than its
        /// field still shows the field's full width, and an unfilled struct prints empty values.
        /// </summary>
        public override string ToString()
        {
            StringBuilder strDesc = new StringBuilder();
            strDesc.AppendLine("TypeCarte          : " + new string(TypeCarte));
            strDesc.AppendLine("ModeleCarte        : " + new string(ModeleCarte));
            strDesc.AppendLine("IdNatPS            : " + new string(IdNatPS));
            strDesc.AppendLine("CodeProfession     : " + new string(CodeProfession));
            strDesc.AppendLine("CodeMetier         : " + new string(CodeMetier));
            strDesc.AppendLine("NomExerc           : " + new string(NomExerc));
            strDesc.AppendLine("SpecQual           : " + new string(SpecQual));
            strDesc.AppendLine("DiscipPart1        : " + new string(DiscipPart1));
            strDesc.AppendLine("DiscipPart2        : " + new string(DiscipPart2));
            strDesc.AppendLine("DiscipSpec         : " + new string(DiscipSpec));
            strDesc.AppendLine("SitProf            : " + new string(SitProf));
            strDesc.AppendLine("AttribComp1        : " + new string(AttribComp1));
            strDesc.Append    ("AttribComp2        : " + new string(AttribComp2));
            return strDesc.ToString();
        }
    }
    #endregion
}
