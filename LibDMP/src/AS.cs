/*
 * Keeps the identity and the situations of the user of the session as process-wide static state,
 * stored in Entite property bags. OuvrirSession builds that identity. With e-CPS, IGC_CPS and
 * Pkcs11 fill it. On the other path it comes from the CPS card API or from caller properties and
 * PKCS#12 files. It then sets the current AS and situation number and calls
 * MiseAJourSpecialiteAuteur, which derives the author specialty from them. Every public static
 * getter calls VerifieSiSessionOuverte first, so OuvrirSession must succeed before anything can be
 * read, and Desalloue makes those getters throw again.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using LibDMP.Trace_Exception;
using LibDMP.Tools;
using LibDMP.Pkcs12;
using LibDMP.Pkcs11;
using LibCPS;
using LibDMP.IGCSante;
using System.Security.Cryptography.X509Certificates;
using LibDMP.DLL;

namespace LibDMP
{
    //------------------------------------------------
    // AS = Lieu d'Accès Sécurisé
    // StrLieuxAcces = Informations du lieu d'accès sécurisé (Session)
    // StrSituationLieuxAcces = Informations spécifiques au lieu d'accès sécurisé pour une situation (Session)
    //
    // Tous les accès aux propriétés passent par la classe Entite (voir meths Set/GetProp).
    //
    //------------------------------------------------
    public class AS
    {
        //..........................................................
        //..........................................................
        public enum TypeCarte : short
        {
            /// <summary>
            /// CPF, CPE and CPA take the implicit values 1, 2 and 3. INCONNUE is the default passed
            /// when "type_acteur" is missing or cannot be parsed; Enum.Parse accepts either the
            /// name or its number, so "0" and "CPS" both give CPS.
            /// </summary>
            CPS             = 0,
            CPF,
            CPE,
            CPA,
            INCONNUE = -1
        }
        //..........................................................
        //..........................................................
        public enum CodeProfession : short
        {
            /// <summary>
            /// Values come from Entite.GetProp&lt;T&gt; through Enum.Parse, so "10" gives MEDECIN,
            /// while an unlisted number such as "50" parses to an undefined value and lands in the
            /// default branches. AUTRE is only the fallback for the three-argument read.
            /// </summary>
            MEDECIN         = 10,
            PHARMACIEN      = 21,
            AUTRE           = -1
        }
        //..........................................................
        LibDMP.Tools.Entite m_InfosAS;                              // Stockage des infos du lieu d'accès sécurisé
        /// <summary>
        /// Keyed by situation number. SortedList.Add throws on a duplicate key, which is why the
        /// known-NIR path checks ContainsKey before adding. On the card path the keys run from 1 to
        /// the card's situation count.
        /// </summary>
        SortedList<byte, LibDMP.Tools.Entite> m_ListSitAS;          // Liste triée des situations

        /// <summary>
        /// Keyed by the "nir" passed in InfosAS, not by the NIR read from the card. Only the
        /// non-e-CPS path adds to it, at the end of OuvrirSession.
        /// </summary>
        static SortedDictionary<string, AS> s_MapAS;                // Map i.e. pour N.I.R. trouvé => <N.I.R., AS>
        /// <summary>
        /// Null means no session is open; VerifieSiSessionOuverte tests exactly this field.
        /// </summary>
        static AS s_ASCourant;                                      // AS courant
        /// <summary>
        /// Read by the Situation getter to choose the entry of m_ListSitAS for the current AS.
        /// </summary>
        static byte s_NumSitCourante;                               // Situation en cours d'utilisation

        /// <summary>
        /// Reassigned from "presence_carte" at the start of each OuvrirSession, before anything can
        /// fail, so a call that later throws still leaves the new value here.
        /// </summary>
        static bool                 s_UtiliseCarte           = false;   // Boolean carte insérée ou non

        /// <summary>
        /// The two specialty fields are written only by MiseAJourSpecialiteAuteur. The certificates
        /// are written by the path that builds a new AS, so reusing a known NIR keeps the previous
        /// certificates.
        /// </summary>
        static string               s_SpecialiteAuteur;
        static string               s_SpecialiteAuteurOID;
        static X509Certificate2     s_AuthCertificate;
        static X509Certificate2     s_SignCertificate;

        //******************************************************************
        //******************************************************************
        public static Entite OuvrirSession(Entite InfosAS, Entite InfosSit)
        {
            // The returned InfosCPS is filled by Get_CPS_SLOTS on the e-CPS path, holds only
            // "type_carte" on the card path, and stays empty on the other paths.
            TraceDMP.TraceFct("OuvrirSession", true);
            TraceDMP.TraceFctArg(true, InfosAS, InfosSit);
            TraceDMP.TraceCom("Synchronisation de temps");
            // Clock synchronisation is tried only with administrator rights, and a failure is only
            // traced, so the session still opens.
            if (RecupererPrivileges.isAdministrateur()) {
                TraceDMP.TraceCom("Session admin, on tente la synchro");
                if (!NTPClient.SynchronisationHorloge(Lib.Infos.GetProp<string>("serveur_ntp"))) {
                    TraceDMP.TraceCom("Erreur fr.pool.ntp.org");
                }
            }
            else
            {
                TraceDMP.TraceCom("Session non admin, pas de synchro de temps");
            }
            TraceDMP.TraceCom("Debut de l'ouverture session");
            // The global "lps_id" is joined with a dot; for example oid_societe "A" and oid_lps
            // "B" give "A.B".
            Lib.Infos["lps_id"] = Lib.Infos.GetProp<string>("oid_societe") + "." + Lib.Infos.GetProp<string>("oid_lps");
            TraceDMP.TraceCom(Lib.Infos["lps_id"]);
            LibDMP.Tools.Entite InfosCPS = new LibDMP.Tools.Entite();
            TraceDMP.TraceCom("InfosCPS");
            s_UtiliseCarte = InfosAS.GetProp<bool>("presence_carte");
            string NIR = InfosAS.GetProp<string>("nir");
            byte SitActive = InfosSit.GetProp<byte>("num_sit");
            bool utilise_e_cps = true;
            if (utilise_e_cps)
            {
                // Get_CPS_SLOTS fills InfosCPS, which is both returned to the caller and copied into
                // the new AS just below.
                IGC_CPS.Get_CPS_SLOTS(InfosAS, InfosCPS, NIR, SitActive, false);
                // Both certificates are taken from this Pkcs11 object, built from the same
                // InfosAS.
                LibDMP.Pkcs11.Pkcs11 pkcs11 = new LibDMP.Pkcs11.Pkcs11(InfosAS);
                s_AuthCertificate = pkcs11.AuthCertificate;
                s_SignCertificate = pkcs11.SignCertificate;
                // The map is emptied and the new AS is not added to it, so no NIR is remembered
                // from one e-CPS session to the next.
                s_MapAS.Clear();
                AS As = new AS();
                // The caller's InfosAS object itself becomes the situation, so Situation returns
                // InfosAS and MiseAJourSpecialiteAuteur reads "spec_pharma" from it.
                As.m_ListSitAS.Add(SitActive, InfosAS);
                s_NumSitCourante = SitActive;
                s_ASCourant = As;

                // The Entite getter throws PROP_INCONNUE if Get_CPS_SLOTS left any of these keys
                // unset. The card type is stored as "type_acteur", which the later switches parse
                // into TypeCarte.
                As.GetInfos["nir"] = InfosCPS["nir"];
                As.GetInfos["nom"] = InfosCPS["nom"];
                As.GetInfos["prenom"] = InfosCPS["prenom"];
                As.GetInfos["profession"] = InfosCPS["profession"];
                As.GetInfos["specialite"] = InfosCPS["specialite"];
                As.GetInfos["type_acteur"] = InfosCPS["type_carte"];
                // This must run after s_ASCourant and s_NumSitCourante are set, because it reads
                // through Infos and Situation, which go through Courant.
                MiseAJourSpecialiteAuteur();
                return InfosCPS;
            }

            TraceDMP.TraceCom("Avant TEST s_MapAS.Clear");
            s_MapAS.Clear();
            TraceDMP.TraceCom("s_MapAS.Clear();");
            if (InfosAS.ListeProprietes.Contains("forcer_relecture_carte") && InfosAS.GetProp<string>("forcer_relecture_carte") == "true")
            {
                TraceDMP.TraceCom("Avant s_MapAS.Clear");
                s_MapAS.Clear();
                TraceDMP.TraceCom("s_MapAS.Clear();");
            }
            // A NIR already seen keeps its stored identity and only gains the requested situation
            // if it is new. InfosCPS stays empty on this path.
            if (s_MapAS.ContainsKey(NIR))
            {
                // N.I.R. déjà reconnu
                AS As = s_MapAS[NIR];
                // The check keeps SortedList.Add from throwing when the situation is already
                // recorded for this NIR.
                if (!As.m_ListSitAS.ContainsKey(SitActive))
                {
                    // On rajoute la nouvelle situation pour ce N.I.R.
                    LibDMP.Tools.Entite InfosSituation = new LibDMP.Tools.Entite();
                    string SecteurActivite = InfosSit.GetProp<string>("secteur_activite");
                    // The sector code given by the caller is stored as its value in the X02
                    // nomenclature table.
                    InfosSituation["secteur_activite"] = LibDMP.Tools.Nomenclature.Tables["X02"][SecteurActivite, false].Val;
                    InfosSituation["num_sit"] = SitActive;
                    InfosSituation["id_structure"] = InfosSit.GetProp<string>("id_structure");
                    InfosSituation["nom_structure"] = InfosSit.GetProp<string>("nom_structure");
                    // The profession comes from the stored identity. Pharmacists also get
                    // "spec_pharma", which MiseAJourSpecialiteAuteur needs for a CPS pharmacist.
                    CodeProfession P = As.GetInfos.GetProp<CodeProfession>("profession");
                    if (P == CodeProfession.PHARMACIEN) InfosSituation["spec_pharma"] = InfosSit.GetProp<string>("spec_pharma");
                    As.m_ListSitAS.Add(SitActive, InfosSituation);
                }
                // The current AS and situation switch even when the situation already existed; the
                // certificates are not reloaded on this path.
                s_NumSitCourante = SitActive;
                s_ASCourant = As;
                MiseAJourSpecialiteAuteur();
                return InfosCPS;
            }
            TraceDMP.TraceCom("Nouveau AS");
            // Nouveau N.I.R.
            AS New = new AS();
            // With a card, the identity and every situation on the card are read through CPS_EX
            // inside one card session.
            if (s_UtiliseCarte)
            {
                string CodePorteur = InfosAS.GetProp<string>("code_porteur");
                CPS_StatusService Ss = new CPS_StatusService();
                CPS_InfosPorteur InfosPorteur = new CPS_InfosPorteur();
                CPS_SituationPS SituationPS = new CPS_SituationPS();
                CPS_Num_ST_PS Num_ST_PS = new CPS_Num_ST_PS();
                CPS_InfosPS2 InfosPS2 = new CPS_InfosPS2();
                byte NbErr;
                // LgATR starts at the buffer capacity of 50 bytes and is passed by ref to the card
                // introduction call.
                byte[] ATR = new byte[50];
                ushort LgATR, NumSession;
                ushort PsNumber;
                EtatCarte SwStatusProcessing;
                EtatFichierSitPS HistorySit;
                LgATR = Convert.ToUInt16(ATR.Length);
                NumSession = 0;
                try
                {
                    // Session
                    CPS_EX.CPS_OuvertureSession("CPS", "APPLI", ref Ss, out NumSession, out NbErr);
                    TraceDMP.TraceCom("CPS_OuvertureSession");
                    CPS_EX.CPS_IntroductionCarte(NumSession, 5, ref Ss, out SwStatusProcessing, ref LgATR, ATR);
                    TraceDMP.TraceCom("CPS_IntroductionCarte");
                    // The holder code from InfosAS is presented before any holder data are read.
                    CPS_EX.CPS_PresCodePorteur(NumSession, CodePorteur, ref Ss, out SwStatusProcessing);
                    TraceDMP.TraceCom("CPS_PresCodePorteur");
                    CPS_EX.CPS_InformationsPS2(NumSession, ref InfosPS2, ref Ss, out SwStatusProcessing);
                    TraceDMP.TraceCom("CPS_InformationsPS2");
                    New.GetInfos["type_acteur"] = Utils.ArrayCharToString(InfosPS2.TypeCarte);
                    InfosCPS["type_carte"] = Utils.ArrayCharToString(InfosPS2.TypeCarte);
                    CPS_EX.CPS_InformationsPorteur(NumSession, ref InfosPorteur, ref Ss, out SwStatusProcessing);
                    TraceDMP.TraceCom("CPS_InformationsPorteur");
                    CPS_EX.CPS_DirSituationPS(NumSession, out PsNumber, ref Num_ST_PS, ref Ss, out SwStatusProcessing);
                    TraceDMP.TraceCom("CPS_DirSituationPS");
                    // Each card situation is stored under PsIndex + 1, so numbers start at 1; a
                    // card with two situations gives keys 1 and 2.
                    for (byte PsIndex = 0; PsIndex < PsNumber; PsIndex++)
                    {
                        CPS_EX.CPS_LecSituationPS(NumSession, Num_ST_PS.FidSituation[PsIndex], out HistorySit, ref SituationPS, ref Ss, out SwStatusProcessing);
                        Entite Situation = new Entite();
                        string SecteurActivite = Utils.ArrayCharToString(SituationPS.StructSectActiv);
                        Situation["secteur_activite"] = LibDMP.Tools.Nomenclature.Tables["X02"][SecteurActivite, false].Val;
                        Situation["num_sit"] = Convert.ToByte(PsIndex + 1);
                        Situation["id_structure"] = Utils.ArrayCharToString(SituationPS.IdStruct);
                        Situation["nom_structure"] = Utils.ArrayCharToString(SituationPS.StructRaisSoc);
                        // "spec_pharma" is stored for every card situation, whatever the
                        // profession.
                        Situation["spec_pharma"] = Utils.ArrayCharToString(SituationPS.TabPharm);
                        New.m_ListSitAS.Add(Convert.ToByte(PsIndex + 1), Situation);
                    }
                }
                finally
                {
                    // NumSession stays 0 if opening the session failed, so close is called only for
                    // a session that was opened.
                    if (NumSession != 0)
                    {
                        CPS_EX.CPS_FermetureSession(NumSession, ref Ss);
                        TraceDMP.TraceCom("CPS_FermetureSession");
                    }
                }

                // The requested num_sit must be one of the card's situations; asking for 3 on a
                // two-situation card throws NUM_SITUATION_INCONNU after the card session is
                // already closed.
                if (!New.m_ListSitAS.ContainsKey(SitActive)) throw new ExceptionsDMP(CodeErreurDMP.NUM_SITUATION_INCONNU);
                // The stored "nir" is the card's IdNatPS, while s_MapAS is keyed below by the NIR
                // from InfosAS.
                New.GetInfos["nir"] = Utils.ArrayCharToString(InfosPS2.IdNatPS);
                New.GetInfos["nom"] = Utils.ArrayCharToString(InfosPS2.NomExerc);
                New.GetInfos["prenom"] = Utils.ArrayCharToString(InfosPorteur.PrenomUsuel);
                New.GetInfos["profession"] = Utils.ArrayCharToString(InfosPS2.CodeProfession);

                // When SpecQual begins with ';' and '3', it is rewritten to "00" and NatureQual to
                // "03" before both are stored.
                if (InfosPS2.SpecQual[0] == ';' && InfosPS2.SpecQual[1] == '3')
                {
                    InfosPS2.SpecQual[0] = '0';
                    InfosPS2.SpecQual[1] = '0';
                    InfosPS2.NatureQual[0] = '0';
                    InfosPS2.NatureQual[1] = '3';
                }
                New.GetInfos["spec_qual"] = Utils.ArrayCharToString(InfosPS2.SpecQual);
                New.GetInfos["nature_qual"] = Utils.ArrayCharToString(InfosPS2.NatureQual);

                TraceDMP.TraceCom(NIR);
                TraceDMP.TraceCom(InfosPS2);
                TraceDMP.TraceCom(New.GetInfos["nir"]);
                // The certificates are fetched through Pkcs11 only after the CPS_EX session is
                // closed.
                LibDMP.Pkcs11.Pkcs11 pkcs11 = new LibDMP.Pkcs11.Pkcs11(InfosAS);
                s_AuthCertificate = pkcs11.AuthCertificate;
                s_SignCertificate = pkcs11.SignCertificate;
            }
            else
            {
                New.GetInfos["nir"] = NIR;
                New.GetInfos["nom"] = InfosAS.GetProp<string>("nom");
                New.GetInfos["prenom"] = InfosAS.GetProp<string>("prenom");
                New.GetInfos["type_acteur"] = InfosAS.GetProp<string>("type_acteur");
                string auth_certif_chemin = InfosAS.GetProp<string>("auth_certif_chemin");
                string auth_certif_mdp = InfosAS.GetProp<string>("auth_certif_mdp");
                string sign_certif_chemin = InfosAS.GetProp<string>("sign_certif_chemin");
                string sign_certif_mdp = InfosAS.GetProp<string>("sign_certif_mdp");
                // Both files are checked before either is loaded; a missing one throws
                // FICHIER_SYS_INEXISTANT with its path in the message.
                if (!File.Exists(auth_certif_chemin)) throw new ExceptionsDMP(CodeErreurDMP.FICHIER_SYS_INEXISTANT, "Fichier " + auth_certif_chemin + " introuvable.");
                if (!File.Exists(sign_certif_chemin)) throw new ExceptionsDMP(CodeErreurDMP.FICHIER_SYS_INEXISTANT, "Fichier " + sign_certif_chemin + " introuvable.");
                // Each Pkcs12 loads one file with its own password; a wrong password or unreadable
                // file throws from the X509Certificate2 constructor.
                LibDMP.Pkcs12.Pkcs12 authentif  = new LibDMP.Pkcs12.Pkcs12(auth_certif_chemin, auth_certif_mdp),
                                     signature  = new LibDMP.Pkcs12.Pkcs12(sign_certif_chemin, sign_certif_mdp);
                s_AuthCertificate = authentif.certificate;
                s_SignCertificate = signature.certificate;

                Entite InfosSituation = new Entite();
                // The card type decides which keys are required. Two-argument reads throw
                // PROP_INCONNUE when a key is missing, while three-argument reads fall back to a
                // default. So a CPS doctor must supply "spec_qual" and "nature_qual", and a CPS
                // pharmacist must supply "spec_pharma" in InfosSit.
                switch(New.GetInfos.GetProp<TypeCarte>("type_acteur", TypeCarte.INCONNUE))
                {
                case TypeCarte.CPS:
                    New.GetInfos["profession"] = InfosAS.GetProp<string>("profession");
                    switch (InfosAS.GetProp<CodeProfession>("profession", CodeProfession.AUTRE))
                    {
                    case CodeProfession.MEDECIN:
                        New.GetInfos["spec_qual"] = InfosAS.GetProp<string>("spec_qual");
                        New.GetInfos["nature_qual"] = InfosAS.GetProp<string>("nature_qual");
                        InfosSituation["spec_pharma"] = InfosSit.GetProp<string>("spec_pharma", "");
                        break;

                    case CodeProfession.PHARMACIEN:
                        New.GetInfos["spec_qual"] = InfosAS.GetProp<string>("spec_qual", "");
                        New.GetInfos["nature_qual"] = InfosAS.GetProp<string>("nature_qual", "");
                        InfosSituation["spec_pharma"] = InfosSit.GetProp<string>("spec_pharma");
                        break;

                    default:
                        New.GetInfos["spec_qual"] = InfosAS.GetProp<string>("spec_qual", "");
                        New.GetInfos["nature_qual"] = InfosAS.GetProp<string>("nature_qual", "");
                        InfosSituation["spec_pharma"] = InfosSit.GetProp<string>("spec_pharma", "");
                        break;
                    }
                    break;

                case TypeCarte.CPF:
                    New.GetInfos["profession"] = InfosAS.GetProp<string>("profession");
                    New.GetInfos["spec_qual"] = InfosAS.GetProp<string>("spec_qual", "");
                    New.GetInfos["nature_qual"] = InfosAS.GetProp<string>("nature_qual", "");
                    InfosSituation["spec_pharma"] = InfosSit.GetProp<string>("spec_pharma", "");
                    break;

                // CPE, CPA and INCONNUE are all accepted here; the specialty switch below lets
                // only CPE through.
                default:
                    New.GetInfos["profession"] = InfosAS.GetProp<string>("profession", "");
                    New.GetInfos["spec_qual"]  = InfosAS.GetProp<string>("spec_qual", "");
                    New.GetInfos["nature_qual"] = InfosAS.GetProp<string>("nature_qual", "");
                    InfosSituation["spec_pharma"] = InfosSit.GetProp<string>("spec_pharma", "");
                    break;
                }
                string SecteurActivite = InfosSit.GetProp<string>("secteur_activite");
                InfosSituation["secteur_activite"] = LibDMP.Tools.Nomenclature.Tables["X02"][SecteurActivite, false].Val;
                InfosSituation["num_sit"] = SitActive;
                InfosSituation["id_structure"] = InfosSit.GetProp<string>("id_structure");
                InfosSituation["nom_structure"] = InfosSit.GetProp<string>("nom_structure");
                // Only the requested situation is recorded on this path, unlike the card path,
                // which records all of them.
                New.m_ListSitAS.Add(SitActive, InfosSituation);
            }

            // Spécialité
            switch (New.GetInfos.GetProp<TypeCarte>("type_acteur", TypeCarte.INCONNUE))
            {
                // Runs for both ways of building a new AS. A CPA or unknown type throws
                // UTIL_CARTE_MAUVAIS_GENRE here, after the certificates are loaded but before the
                // AS becomes current.
                case TypeCarte.CPS:
                    CodeProfession Profession = New.GetInfos.GetProp<CodeProfession>("profession");
                    switch (Profession)
                    {
                    case CodeProfession.MEDECIN:
                        string Valeur;
                        string SpecQual = New.GetInfos.GetProp<string>("spec_qual");
                        // A missing or non-numeric "nature_qual" gives -1 and the key "SpecQual-".
                        // Otherwise the number is parsed, so spec_qual "01" with nature_qual "03"
                        // looks up "01-3".
                        short NatureQual = New.GetInfos.GetProp<short>("nature_qual", -1);
                        if (NatureQual < 0) Valeur = LibDMP.Tools.Nomenclature.Tables["X01"][SpecQual + "-", true].Val;
                        else Valeur = LibDMP.Tools.Nomenclature.Tables["X01"][SpecQual + "-" + NatureQual, false].Val;
                        New.GetInfos["specialite"] = Valeur;
                        break;
                    default:
                        New.GetInfos["specialite"] = "";
                        break;
                    }
                    break;

                case TypeCarte.CPF:
                case TypeCarte.CPE:
                    New.GetInfos["specialite"] = "";
                    break;

                default:
                    throw new ExceptionsDMP(CodeErreurDMP.UTIL_CARTE_MAUVAIS_GENRE);
            }
            // Registers the new AS under the caller's NIR, replacing any earlier entry with that
            // key.
            s_MapAS[NIR] = New;
            s_NumSitCourante = SitActive;
            s_ASCourant = New;
            MiseAJourSpecialiteAuteur();
            return InfosCPS;
        }

        //******************************************************************
        static AS()
        {
            // The map exists before the first call, so Clear in OuvrirSession and Desalloue always
            // has an object to work on.
            s_MapAS = new SortedDictionary<string, AS>();
        }

        //******************************************************************
        //******************************************************************
        public static void Desalloue()
        {
            // The certificates, s_UtiliseCarte and the specialty fields keep their values, but
            // every getter throws until OuvrirSession succeeds again.
            s_MapAS.Clear();
            s_ASCourant = null;
            s_NumSitCourante = 0;
        }

        //**************************************************************************
        public static Entite Infos
        {
            get 
            {
                // Throws UTIL_SESSION_NON_OUVERTE through Courant when no session is open.
                return Courant.GetInfos;
            }
        }

        //**************************************************************************
        public static Entite Situation
        {
            get
            {
                // Throws NUM_SITUATION_INCONNU if the current AS has no entry for
                // s_NumSitCourante.
                return Courant.GetSituation(s_NumSitCourante);
            }
        }
        //**************************************************************************
        //**************************************************************************
        public static AS Courant
        {
            get
            {
                VerifieSiSessionOuverte();
                return s_ASCourant;
            }
        }

        //**************************************************************************
        public static bool UtiliseCarte
        {
            get
            {
                VerifieSiSessionOuverte();
                return s_UtiliseCarte;
            }
        }

        //**************************************************************************
        public static string SpecialiteAuteur
        {
            get
            {
                VerifieSiSessionOuverte();
                return s_SpecialiteAuteur;
            }
        }

        public static string SpecialiteAuteurOID
        {
            get
            {
                VerifieSiSessionOuverte();
                return s_SpecialiteAuteurOID;
            }
        }

        public static X509Certificate2 AuthCertificate
        {
            get
            {
                VerifieSiSessionOuverte();
                return s_AuthCertificate;
            }
        }
        public static X509Certificate2 SignCertificate
        {
            get
            {
                VerifieSiSessionOuverte();
                return s_SignCertificate;
            }
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // SpecialiteAuteur is the static getter, so this throws when no session is open and
            // shows the current session's specialty even for another AS.
            sb.AppendLine("SpecialiteAuteur    : " + SpecialiteAuteur);
            sb.AppendLine("SpecialiteAuteurOID : " + SpecialiteAuteurOID);
            sb.AppendLine("------------");
            sb.Append(GetInfos.ToString());
            // Situations print in ascending number order because m_ListSitAS is a SortedList.
            foreach (Entite I in m_ListSitAS.Values)
            {
                sb.AppendLine("------------");
                sb.Append(I.ToString());
            }
            return sb.ToString();
        }

        //**************************************************************************
        //**************************************************************************
        static void VerifieSiSessionOuverte()
        {
            if (s_ASCourant == null) throw new ExceptionsDMP(CodeErreurDMP.UTIL_SESSION_NON_OUVERTE);
        }
        //**************************************************************************
        //**************************************************************************
        LibDMP.Tools.Entite GetInfos
        {
            // Returns the stored Entite itself, so writes through it change the AS directly.
            get { return m_InfosAS; }
        }
        //**************************************************************************
        //**************************************************************************
        LibDMP.Tools.Entite GetSituation(byte NumSit)
        {
            if (!m_ListSitAS.ContainsKey(NumSit)) throw new ExceptionsDMP(CodeErreurDMP.NUM_SITUATION_INCONNU);
            return m_ListSitAS[NumSit];
        }

        //**************************************************************************
        //**************************************************************************
        static void MiseAJourSpecialiteAuteur()
        {
            // The profession is read as a raw string to embed it in the result; for example CPS,
            // profession "10" and specialite "S" give "G15_10/S".
            string Profession = Infos.GetProp<string>("profession");
            switch(Infos.GetProp<TypeCarte>("type_acteur", TypeCarte.INCONNUE))
            {
            case TypeCarte.CPS:
                string G15 = "G15";
                s_SpecialiteAuteurOID = "1.2.250.1.213.1.1.4.5";
                switch (Infos.GetProp<CodeProfession>("profession"))
                {
                case CodeProfession.MEDECIN:
                    string Specialite = Infos.GetProp<string>("specialite");
                    s_SpecialiteAuteur = string.Format("{0}_{1}/{2}", G15, Profession, Specialite);
                    break;

                case CodeProfession.PHARMACIEN:
                    // A pharmacist's suffix comes from the current situation, which on the e-CPS
                    // path is the caller's InfosAS.
                    string SpecPharma = Situation.GetProp<string>("spec_pharma");
                    s_SpecialiteAuteur = string.Format("{0}_{1}/{2}", G15, Profession, SpecPharma);
                    break;

                default:
                    s_SpecialiteAuteur = string.Format("{0}_{1}", G15, Profession);
                    break;
                }
                break;

            case TypeCarte.CPF:
                string G16 = "G16";
                s_SpecialiteAuteurOID = "1.2.250.1.213.1.1.4.5";
                s_SpecialiteAuteur = string.Format("{0}_{1}", G16, Profession);
                break;

            case TypeCarte.CPE:
                s_SpecialiteAuteur = "SECRETARIAT_MEDICAL";
                s_SpecialiteAuteurOID = LibDMP.Tools.Nomenclature.Tables["A00"].OID;
                break;

            // CPA or an unknown type throws ERREUR_INCONNUE; by then the new AS and situation are
            // already current.
            default:
                throw new ExceptionsDMP(CodeErreurDMP.ERREUR_INCONNUE);
            }
        }

        //**************************************************************************
        //**************************************************************************
        AS()
        {
            // Private, so an AS is only created inside OuvrirSession.
            m_InfosAS = new LibDMP.Tools.Entite();
            m_ListSitAS = new SortedList<byte, LibDMP.Tools.Entite>();
        }
    }
}
