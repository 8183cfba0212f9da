/*
 * Wraps a native smart-card API so that failures surface as exceptions instead of return codes.
 * Each CPS_EX method forwards its arguments unchanged to the same-named method on CPS and passes
 * the returned CodeErreurCPS to CHECK_CODE_RETOUR, which throws ExceptionCPS for any value other
 * than OK. A caller gets a session number from CPS_OuvertureSession and passes it as NumSession to
 * most other wrappers, then hands it to CPS_FermetureSession. The file also declares a sequential
 * ANSI-marshalled workstation-information struct and a ushort-backed Status enum.
 */
using System;
using System.Runtime.InteropServices;

namespace LibCPS
{
  public class CPS_EX
  {
    /// <summary>
    /// Every wrapper below funnels its native return code through here, so any code other than
    /// OK, including AUTRE_ERREUR, surfaces as an ExceptionCPS and out parameters should not
    /// be trusted after a throw.
    /// </summary>
    public static void CHECK_CODE_RETOUR(CodeErreurCPS Code)
    {
      if (Code != CodeErreurCPS.OK)
      {
        throw new ExceptionCPS(Code);
      }
    }

    /// <summary>
    /// pStatusService is passed by reference, so the caller provides an initialized value and reads
    /// whatever the native call leaves in it; pNumSession and pFU are only meaningful when no
    /// exception was thrown.
    /// </summary>
    public static void CPS_OuvertureSession(string pNomRessource, string pNomAppli, ref CPS_StatusService pStatusService,out ushort pNumSession, out byte pFU)
    {
      CHECK_CODE_RETOUR(CPS.CPS_OuvertureSession(pNomRessource, pNomAppli, ref pStatusService, out pNumSession, out pFU));
    }

    public static void CPS_FermetureSession(ushort NumSession, ref CPS_StatusService pStatusService)
    {
      CHECK_CODE_RETOUR(CPS.CPS_FermetureSession(NumSession,ref pStatusService));
    }

    public static void CPS_TestSession(ushort NumSession,ref CPS_StatusService pStatusService,string pNomRessource,string pNomAppli)
    {
      CHECK_CODE_RETOUR(CPS.CPS_TestSession(NumSession,ref pStatusService,pNomRessource,pNomAppli));
    }

    /// <summary>
    /// pATR is passed as an array while pLg_ATR goes by reference, so the length the caller reads
    /// back after a successful call is the one set on the native side, not necessarily the array's
    /// Length.
    /// </summary>
    public static void CPS_IntroductionCarte(ushort NumSession,ushort Delai, ref CPS_StatusService pStatusService,out EtatCarte pEtatCarte,ref ushort pLg_ATR, byte[] pATR)
    {
      CHECK_CODE_RETOUR(CPS.CPS_IntroductionCarte(NumSession, Delai, ref pStatusService, out pEtatCarte, ref pLg_ATR, pATR));
    }

    public static void CPS_RetraitCarte(ushort NumSession,ushort Delai,ref CPS_StatusService pStatusService,out EtatCarte pEtatCarte)
    {
      CHECK_CODE_RETOUR(CPS.CPS_RetraitCarte(NumSession, Delai, ref pStatusService, out pEtatCarte));
    }

    /// <summary>
    /// Unlike CPS_IntroductionCarte, this takes a connection value instead of a session number, and
    /// its ATR buffer is a ref byte, so callers pass a buffer as ref buffer[0], which hands over
    /// the address of its first element.
    /// </summary>
    public static void CPS_TestPresenceCarte(ushort Connex, byte OptionCode, ref CPS_StatusService pStatusService,out EtatCarte pEtatCarte,ref ushort pLgATR,ref byte pATR)
    {
      CHECK_CODE_RETOUR(CPS.CPS_TestPresenceCarte(Connex, OptionCode, ref pStatusService, out pEtatCarte, ref pLgATR, ref pATR));
    }

    public static void CPS_InformationsCarte(ushort NumSession,ref CPS_InfosCarte pIC,ref CPS_StatusService pStatusService,out EtatCarte pEtatCarte)
    {
      CHECK_CODE_RETOUR(CPS.CPS_InformationsCarte(NumSession, ref pIC, ref pStatusService, out pEtatCarte));
    }

    public static void CPS_InformationsPorteur(ushort NumSession,ref CPS_InfosPorteur pIP,ref CPS_StatusService pStatusService,out EtatCarte pEtatCarte)
    {
      CHECK_CODE_RETOUR(CPS.CPS_InformationsPorteur(NumSession, ref pIP, ref pStatusService, out pEtatCarte));
    }

    public static void CPS_InformationsPS2(ushort NumSession,ref CPS_InfosPS2 pI,ref CPS_StatusService pS,out EtatCarte pEtatCarte)
    {
      CHECK_CODE_RETOUR(CPS.CPS_InformationsPS2(NumSession, ref pI, ref pS, out pEtatCarte));
    }

    public static void CPS_LecSituationPS(ushort NumSession,ushort NumStPS,out EtatFichierSitPS pEtatFicSituation,ref CPS_SituationPS pI,ref CPS_StatusService pS,out EtatCarte pEtatCarte)
    {
      CHECK_CODE_RETOUR(CPS.CPS_LecSituationPS(NumSession, NumStPS, out pEtatFicSituation, ref pI, ref pS, out pEtatCarte));
    }

    public static void CPS_DirSituationPS(ushort NumSession,out ushort pNb_SitExistantes,ref CPS_Num_ST_PS pNum_ST_PS,ref CPS_StatusService pS,out EtatCarte pEtatCarte)
    {
      CHECK_CODE_RETOUR(CPS.CPS_DirSituationPS(NumSession, out pNb_SitExistantes, ref pNum_ST_PS, ref pS, out pEtatCarte));
    }

    public static void CPS_PresCodePorteur(ushort NumSession,string pCodePorteur,ref CPS_StatusService pStatusService,out EtatCarte pEtatCarte)
    {
      CHECK_CODE_RETOUR(CPS.CPS_PresCodePorteur(NumSession, pCodePorteur, ref pStatusService, out pEtatCarte));
    }

    /// <summary>
    /// pValueX509 follows the same ref-byte convention, so a caller passes ref cert[0] with
    /// pLengthX509 describing the buffer, and reads the updated length back on success.
    /// </summary>
    public static void CPS_LectureX509(ushort NumSession,ushort TypeCle,ref ushort pLengthX509,ref byte pValueX509,ref CPS_StatusService pS,out EtatCarte pEtatCarte)
    {
      CHECK_CODE_RETOUR(CPS.CPS_LectureX509(NumSession, TypeCle, ref pLengthX509, ref pValueX509, ref pS, out pEtatCarte));
    }

    /// <summary>
    /// Each byte buffer is paired with its own length argument; unlike the card-reading wrappers
    /// there is no EtatCarte output here.
    /// </summary>
    public static void CPS_VerificationX509(ushort NumSession,ushort LengthX509,ref byte pValueX509,ushort LenCA_PublicKey_Mod,ref byte pCA_PublicKey_Mod,ushort LenCA_PublicKey_Exp,ref byte pCA_PublicKey_Exp,ref CPS_StatusService pS)
    {
      CHECK_CODE_RETOUR(CPS.CPS_VerificationX509(NumSession, LengthX509, ref pValueX509, LenCA_PublicKey_Mod, ref pCA_PublicKey_Mod, LenCA_PublicKey_Exp, ref pCA_PublicKey_Exp, ref pS));
    }

    /// <summary>
    /// pNbSubAltNames, pNameSubAltNameLen and the two subject-alternative-name buffers are all by
    /// reference, so the caller allocates the byte buffers, passes their first elements, and reads
    /// the counts back only after a successful return.
    /// </summary>
    public static void CPS_InterpretationX509_CPS(ushort NumSession,ushort LengthX509,ref byte pCertificatX509,ref CPS_InfosX509 pX509,ref ushort pNbSubAltNames,ref byte pNameSubAltName,ref ushort pNameSubAltNameLen,ref byte pGeneralNameSubAltName,ref CPS_StatusService pS)
    {
      CHECK_CODE_RETOUR(CPS.CPS_InterpretationX509_CPS(NumSession, LengthX509, ref pCertificatX509, ref pX509, ref pNbSubAltNames, ref pNameSubAltName, ref pNameSubAltNameLen, ref pGeneralNameSubAltName, ref pS));
    }

    /// <summary>
    /// pLgInfosPoste is passed by reference next to the CPS_InfosPoste struct it describes, so its
    /// value after the call comes from the native side.
    /// </summary>
    public static void CPS_InformationPoste(ushort NumSession,ref ushort pLgInfosPoste,ref CPS_InfosPoste pInfosPoste,ref CPS_StatusService pS)
    {
      CHECK_CODE_RETOUR(CPS.CPS_InformationPoste(NumSession, ref pLgInfosPoste, ref pInfosPoste, ref pS));
    }

  }



  /// <summary>
  /// Sequential layout keeps fields in declaration order, and CharSet.Ansi marshals each char of a
  /// ByValArray as one byte, so each 32-element text field occupies 32 bytes inline in the native
  /// struct.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
  public struct CPS_InfosPoste
  {
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public char[] TypeOS;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public char[] VersionOS;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public char[] TypeMachine;
    public ushort NombreComposants;
    /// <summary>
    /// The single MarshalAs attribute applies to all sixteen fields in this declaration, so each
    /// version string is an inline 32-char array, giving 16 × 32 = 512 bytes for the block.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public char[] VersionComposant1, VersionComposant2, VersionComposant3, VersionComposant4,
      VersionComposant5, VersionComposant6, VersionComposant7, VersionComposant8,
      VersionComposant9, VersionComposant10, VersionComposant11, VersionComposant12,
      VersionComposant13, VersionComposant14, VersionComposant15, VersionComposant16;
    public ushort LgFichierGALSSINI;
    public ushort LgBufferFichierGALSSINI;
    /// <summary>
    /// SizeConst is 1 here, so only one char of FichierGALSSINI is marshalled inline even though
    /// two length fields precede it.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
    public char[] FichierGALSSINI;
  }



  /// <summary>
  /// Backed by ushort, so a 16-bit status number can be cast straight to Status; numbers with no
  /// member, such as 0x0014 or 0x001A through 0x001F, still cast but carry no name.
  /// </summary>
  public enum Status : ushort
  {
    /// <summary>
    /// Zero means no error here, and because it is the zero member, default(Status) is
    /// CPS_StAPI_RAS.
    /// </summary>
    CPS_StAPI_RAS                        = 0x0000,
    CPS_StAPI_PIX_Perime                 = 0x0001,
    CPS_StAPI_PIX_Non_Supporte           = 0x0002,
    CPS_StAPI_PIX_Insuffisant            = 0x0003,
    CPS_StAPI_Lg_Algorithme_ID           = 0x0004,
    CPS_StAPI_Algorithme_Inconnu         = 0x0005,
    CPS_StAPI_Generation_Certificat_X509     = 0x0006,
    CPS_StAPI_FichierCleSession_Inexistant       = 0x0007,
    CPS_StAPI_Exploitation_Certificat_X509		 = 0x0008,
    CPS_StAPI_Extension_Critique_Certificat_X509 = 0x0009,
    CPS_StAPI_Certificat_X509_Absent             = 0x000A,
    CPS_StAPI_Lecture_Fichier_EFidcarte			 = 0x000B,
    CPS_StAPI_Lecture_Fichier_EFpsidnat			 = 0x000C,
    CPS_StAPI_Lecture_Fichier_EFnom				 = 0x000D,
    CPS_StAPI_Lecture_Fichier_EFrsacertX509		 = 0x000E,
    CPS_StAPI_Lecture_Fichier_EFrsapubaut		 = 0x000F,
    CPS_StAPI_Lecture_Fichier_EFrsaaccaut		 = 0x0010,
    CPS_StAPI_Lecture_Fichier_EFrsapubsig		 = 0x0011,
    CPS_StAPI_Lecture_Fichier_EFrsaaccsig		 = 0x0012,
    CPS_StAPI_Lecture_Fichier_EFrsapubkek		 = 0x0013,
    CPS_StAPI_ErrFormatCertifCPS             = 0x0015,
    CPS_StAPI_ErrCertificatInconnu           = 0x0016,
    CPS_StAPI_Parametre_Chaine_Incorrect     = 0x0017,
    CPS_StAPI_Erreur_Taille_Cle              = 0x0018,
    CPS_StAPI_Parametre_Longueur_Incorrect   = 0x0019,
    CPS_StAPI_ErrKeyUsage_X509               = 0x0020,
    CPS_StAPI_ErrRSA_AlgorithmeIdentifier    = 0x0021,
    CPS_StAPI_ErrFichier_EFactua_Invalide    = 0x0022,
    CPS_StAPI_APINonSupportee                = 0x0023,
    CPS_StAPI_IniRevPix_Erreur               = 0x0024,
    CPS_StAPI_Certificat_X509_Champ_Absent   = 0x0025,
    CPS_StAPI_Lg_Modulo_Incorrecte            = 0x0026,
    CPS_StAPI_Lecture_Fichier_EFcertAuth      = 0x0027
   ,CPS_StAPI_Lecture_Fichier_EFcertSign      = 0x0028
   ,CPS_StAPI_Lecture_Fichier_EFcertKek       = 0x0029
  }




}
