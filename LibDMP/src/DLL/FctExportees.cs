/*
 * Exposes static entry points for callers across a DLL boundary and turns every outcome into a
 * CodeErreurDMP status code instead of letting exceptions cross that boundary. Each entry point
 * assigns its out parameters first and then runs its work inside one try block. Most transaction
 * entry points first consult Protection.Autorisation, then call the launch method of a TDxx class,
 * and treat anything other than the expected code_retour or status value as DMP_FERMETURE. Strings
 * go back through caller-owned buffers via Utils.CopyStringToPtr, and Entite objects act as
 * handles that the Allouer, Get/Set and Liberer entry points create, read, fill and free.
 */
using System;
using System.Runtime.InteropServices;
using LibDMP.Trace_Exception;
using LibDMP.Tools;
using LibDMP.Requetes;
using LibDMP.Document;
using LibCPS;

namespace LibDMP.DLL
{
    /*
     * Classe qui regroupe les méthodes exportées pour utilisation en DLL
     */
    public class FctExportees
    {
        /// <summary>
        /// Loads the library through Lib.Chargement with the caller's property entity and reports
        /// the result as a status code. An ExceptionsDMP keeps its own code, and any other
        /// exception is mapped through the catch chain below.
        /// </summary>
        public static CodeErreurDMP DMP_InitLIB(Entite Props)
        {
            try
            {
                // Props goes to Lib.Chargement unchanged; this method does not check it.
                Lib.Chargement(Props);
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                // A wrapper exception whose InnerException is an ExceptionsDMP is unwrapped, so
                // the caller gets the library's own code rather than the wrapper's HRESULT. In
                // that case no trace is written.
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                // The exception's HRESULT is cast straight to CodeErreurDMP, so values that match
                // no named member reach the caller as raw numbers. For example, a
                // NullReferenceException arrives as 0x80004003 (E_POINTER).
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;        
        }

        /// <summary>
        /// Mirror of DMP_InitLIB: it runs Lib.Dechargement and maps failures to codes in the same
        /// way.
        /// </summary>
        public static CodeErreurDMP DMP_TermLIB()
        {
            try
            {
                Lib.Dechargement();
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }

         /// <summary>
         /// Writes the message text for a status code into the caller's buffer of TailleBuf
         /// characters. The text comes from the CPS message table or the DMP one, depending on the
         /// sign of the code.
         /// </summary>
         public static CodeErreurDMP DMP_GetLibelleErreur(short Code, IntPtr Buf, int TailleBuf)
         {
            try
            {
                // on raz le buffer de sortie
                Utils.CopyStringToPtr("", Buf, 1);

                string Libelle;

                // Positive codes are read as CPS codes and negative codes or zero as DMP codes.
                // For example, Code 12 goes through (ushort)12 to ExceptionCPS.GetLibelle, and
                // Code -12 goes to ExceptionsDMP.GetLibelle. The ushort step keeps any positive
                // short unchanged.
                if (Code > 0)
                    Libelle = ExceptionCPS.GetLibelle((CodeErreurCPS)(ushort)Code);
                else
                    Libelle = ExceptionsDMP.GetLibelle((CodeErreurDMP)Code);

                Utils.CopyStringToPtr(Libelle, Buf, TailleBuf); // on en profite pour tronquer à la bonne taille et/ou remplir d'espaces le buffer 
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }

        /*
         * Fonctions d'ouverture de session les unes à la suite des autres
         */
        public static CodeErreurDMP DMP_OuvrirSessionAS(Entite InfosAS, Entite InfosSit, out Entite InfosCPS)
        {
            // Out parameters must be assigned before any return, including the returns inside the
            // catch blocks, so they are set to null before the try.
            InfosCPS = null;
            try
            {
                // Session opening is the only entry point that returns CPS data, in InfosCPS,
                // built from the AS and situation entities.
                InfosCPS = AS.OuvrirSession(InfosAS, InfosSit);
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (ExceptionCPS e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                // A CPS failure is reported with its own CPS code cast to CodeErreurDMP. A
                // positive code returned here can be turned back into text by DMP_GetLibelleErreur
                // through ExceptionCPS.GetLibelle.
                return (CodeErreurDMP)e.CodeErreur;
            }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }

        /*
         * fonctions des transactions réalisées les unes à la suite des autres
         */
        public static CodeErreurDMP DMP_TesterExistenceDMP(Entite Patient, out Entite Resultat)
        {
            // Runs the TD02 transaction without first consulting Protection.Autorisation. On
            // success, Resultat holds the entity returned by the transaction.
            Resultat = null;
            try
            {
                Resultat = TD02_TesterExistenceDMP.launch(Patient);

                // The success value depends on the transaction. TD02, TD11, TD12, TD13a, TD13b and
                // TD14 expect "AA" in code_retour, TD03, TD04, TD15a/b/d and TD16 expect "DMPOk",
                // and the document transactions test status against "Success". If code_retour
                // comes back null, Equals throws a NullReferenceException, which the general catch
                // turns into an HRESULT.
                if (!Resultat.GetProp<string>("code_retour").Equals("AA"))
                    throw new ExceptionsDMP(CodeErreurDMP.DMP_FERMETURE); // on utilise celle-ci, par défaut, pour spécifier que la transaction a rendu du Z+
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }


        /// <summary>
        /// Passes TypeAction and TypeRole through to TD03 unchanged. Like DMP_TesterExistenceDMP,
        /// it does not consult Protection.Autorisation.
        /// </summary>
        public static CodeErreurDMP DMP_MAJAutorisation(Entite Patient, String TypeAction, String TypeRole, out Entite Resultat)
        {
            Resultat = null;
            try
            {
                Resultat = TD03_MAJAutorisation.launch(Patient, TypeAction, TypeRole);

                if (!Resultat.GetProp<string>("code_retour").Equals("DMPOk"))
                    throw new ExceptionsDMP(CodeErreurDMP.DMP_FERMETURE); // on utilise celle-ci, par défaut, pour spécifier que la transaction a rendu du Z+
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }


        /// <summary>
        /// SizeParamIndex = 3 tells the marshaler to size ListeDMP from TailleListeDMP (zero-based
        /// parameter 3). Together with [Out], this means the IUnknown pointers that TD04 puts into
        /// the array are copied back to the caller's array.
        /// </summary>
        public static CodeErreurDMP DMP_ListerDMPAutorises(String TypeDate, String DateDebut, [Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.IUnknown, SizeParamIndex = 3)] Entite[] ListeDMP, Int32 TailleListeDMP, out Int32 NbDMP, out Entite Resultat)
        {
            Resultat = null;
            // NbDMP is zeroed up front so that early failures report no entries.
            NbDMP = 0;

            try
            {
                // When Protection.Autorisation is false, Protection.GetExceptionRaison is called
                // before the transaction is attempted. The same guard opens every transaction
                // entry point from here down to DMP_MAJArchivageDoc, except DMP_RechercherDocs.
                if (!Protection.Autorisation)
                    Protection.GetExceptionRaison();

                Resultat = TD04_ListerDMPAutorises.launch(TypeDate, DateDebut, ListeDMP, out NbDMP);

                if (!Resultat.GetProp<string>("code_retour").Equals("DMPOk"))
                    throw new ExceptionsDMP(CodeErreurDMP.DMP_FERMETURE); // on utilise celle-ci, par défaut, pour spécifier que la transaction a rendu du Z+

                // This runs after the code_retour test, so a transaction failure takes precedence
                // over overflow. For example, with a caller array of 10 and nb_resultats of 12,
                // the call returns DMP_TROP_DE_RESULTATS, and NbDMP keeps whatever TD04 set.
                if (Resultat.GetProp<int>("nb_resultats") > TailleListeDMP)
                    throw new ExceptionsDMP(CodeErreurDMP.DMP_TROP_DE_RESULTATS);
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }


        /// <summary>
        /// Creates the record through TD11 from the patient entity and the representative entity.
        /// Success requires "AA".
        /// </summary>
        public static CodeErreurDMP DMP_CreerDMP(Entite Patient, Entite Representant, out Entite Resultat)
        {
            Resultat = null;
            try
            {
                if (!Protection.Autorisation)
                    Protection.GetExceptionRaison();

                Resultat = TD11_CreerDMP.launch(Patient, Representant);

                if (!Resultat.GetProp<string>("code_retour").Equals("AA"))
                    throw new ExceptionsDMP(CodeErreurDMP.DMP_FERMETURE); // on utilise celle-ci, par défaut, pour spécifier que la transaction a rendu du Z+
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }


        /// <summary>
        /// Reactivates through TD12 using only the patient entity.
        /// </summary>
        public static CodeErreurDMP DMP_ReactiverDMP(Entite Patient, out Entite Resultat)
        {
            Resultat = null;
            try
            {
                if (!Protection.Autorisation)
                    Protection.GetExceptionRaison();

                Resultat = TD12_ReactiverDMP.launch(Patient);

                if (!Resultat.GetProp<string>("code_retour").Equals("AA"))
                    throw new ExceptionsDMP(CodeErreurDMP.DMP_FERMETURE); // on utilise celle-ci, par défaut, pour spécifier que la transaction a rendu du Z+
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }


        /// <summary>
        /// Both out entities are set to null first. The representative comes back from TD13a
        /// through its own out parameter alongside Resultat.
        /// </summary>
        public static CodeErreurDMP DMP_LireDonneesPatient(Entite Patient, out Entite Representant, out Entite Resultat)
        {
            Resultat = null;
            Representant = null;
            try
            {
                if (!Protection.Autorisation)
                    Protection.GetExceptionRaison();

                // Representant is assigned by TD13a even when code_retour later fails the test, so
                // the caller may receive it together with DMP_FERMETURE.
                Resultat = TD13a_LireDonneesPatient.launch(Patient, out Representant);

                if (!Resultat.GetProp<string>("code_retour").Equals("AA"))
                    throw new ExceptionsDMP(CodeErreurDMP.DMP_FERMETURE); // on utilise celle-ci, par défaut, pour spécifier que la transaction a rendu du Z+
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }


        /// <summary>
        /// Write counterpart of DMP_LireDonneesPatient: it sends the patient and representative
        /// entities to TD13b.
        /// </summary>
        public static CodeErreurDMP DMP_MAJDonneesPatient(Entite Patient, Entite Representant, out Entite Resultat)
        {
            Resultat = null;
            try
            {
                if (!Protection.Autorisation)
                    Protection.GetExceptionRaison();

                Resultat = TD13b_MAJDonneesPatient.launch(Patient, Representant);

                if (!Resultat.GetProp<string>("code_retour").Equals("AA"))
                    throw new ExceptionsDMP(CodeErreurDMP.DMP_FERMETURE); // on utilise celle-ci, par défaut, pour spécifier que la transaction a rendu du Z+
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }


        /// <summary>
        /// Closes through TD14 with the patient's comment. The third launch argument is always null
        /// from this entry point.
        /// </summary>
        public static CodeErreurDMP DMP_FermerDMP(Entite Patient, string CommentairePatient, out Entite Resultat)
        {
            Resultat = null;
            try
            {
                if (!Protection.Autorisation)
                    Protection.GetExceptionRaison();

                Resultat = TD14_FermerDMP.launch(Patient, CommentairePatient, null);

                if (!Resultat.GetProp<string>("code_retour").Equals("AA"))
                    throw new ExceptionsDMP(CodeErreurDMP.DMP_FERMETURE); // on utilise celle-ci, par défaut, pour spécifier que la transaction a rendu du Z+
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }


        /// <summary>
        /// Runs TD15a with Type and Canal, and on success attaches the output of form generation to
        /// Resultat.
        /// </summary>
        public static CodeErreurDMP DMP_CreerAccesPatient(Entite Patient, String Type, String Canal, out Entite Resultat)
        {
            Resultat = null;
            try
            {
                if (!Protection.Autorisation)
                    Protection.GetExceptionRaison();

                Resultat = TD15a_CreerAccesPatient.launch(Patient, Type, Canal);

                if (!Resultat.GetProp<string>("code_retour").Equals("DMPOk"))
                    throw new ExceptionsDMP(CodeErreurDMP.DMP_FERMETURE); // on utilise celle-ci, par défaut, pour spécifier que la transaction a rendu du Z+

                // This step is reached only after "DMPOk". The value returned by
                // Formulaire.GestionFormulaire for the template "formulaire-acces-patient.pdf" is
                // stored under "chemin" in the same Resultat the caller receives. A failure here
                // still returns an error code even though TD15a succeeded.
                Resultat["chemin"] = Formulaire.GestionFormulaire("formulaire-acces-patient.pdf", Patient, Resultat);
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }


        /// <summary>
        /// Updates the channel through TD15b. The entry point takes ActionType before Type and
        /// Canal.
        /// </summary>
        public static CodeErreurDMP DMP_MAJCanalOTP(Entite Patient, String ActionType, String Type, String Canal, out Entite Resultat)
        {
            Resultat = null;
            try
            {
                if (!Protection.Autorisation)
                    Protection.GetExceptionRaison();

                // The argument order differs from the entry point's signature: ActionType is
                // passed last to TD15b.launch.
                Resultat = TD15b_MAJCanalOTP.launch(Patient, Type, Canal, ActionType);

                if (!Resultat.GetProp<string>("code_retour").Equals("DMPOk"))
                    throw new ExceptionsDMP(CodeErreurDMP.DMP_FERMETURE); // on utilise celle-ci, par défaut, pour spécifier que la transaction a rendu du Z+
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }


        /// <summary>
        /// Runs TD15d with the patient entity only, and then adds the same form output as
        /// DMP_CreerAccesPatient.
        /// </summary>
        public static CodeErreurDMP DMP_MAJAccesPatient(Entite Patient, out Entite Resultat)
        {
            Resultat = null;
            try
            {
                if (!Protection.Autorisation)
                    Protection.GetExceptionRaison();

                Resultat = TD15d_MAJAccesPatient.launch(Patient);

                if (!Resultat.GetProp<string>("code_retour").Equals("DMPOk"))
                    throw new ExceptionsDMP(CodeErreurDMP.DMP_FERMETURE); // on utilise celle-ci, par défaut, pour spécifier que la transaction a rendu du Z+

                // The same template and key as in DMP_CreerAccesPatient, so callers of either
                // entry point read the form result from Resultat["chemin"].
                Resultat["chemin"] = Formulaire.GestionFormulaire("formulaire-acces-patient.pdf", Patient, Resultat);
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }


        /// <summary>
        /// Same array contract as DMP_ListerDMPAutorises: SizeParamIndex = 3 points at
        /// TailleListeAutorisations, and TD16 fills ListeAutorisations and NbAutorisations.
        /// </summary>
        public static CodeErreurDMP DMP_ListerAutorisations(Entite Patient, String Mode, [Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.IUnknown, SizeParamIndex = 3)] Entite[] ListeAutorisations, Int32 TailleListeAutorisations, out Int32 NbAutorisations, out Entite Resultat)
        {
            Resultat = null;
            NbAutorisations = 0;

            try
            {
                if (!Protection.Autorisation)
                    Protection.GetExceptionRaison();

                Resultat = TD16_ListerAutorisations.launch(Patient, Mode, ListeAutorisations, out NbAutorisations);

                if (!Resultat.GetProp<string>("code_retour").Equals("DMPOk"))
                    throw new ExceptionsDMP(CodeErreurDMP.DMP_FERMETURE); // on utilise celle-ci, par défaut, pour spécifier que la transaction a rendu du Z+

                // For example, a caller array of 5 and nb_resultats of 7 returns
                // DMP_TROP_DE_RESULTATS after the entries have already been written.
                if (Resultat.GetProp<int>("nb_resultats") > TailleListeAutorisations)
                    throw new ExceptionsDMP(CodeErreurDMP.DMP_TROP_DE_RESULTATS);
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }


        /// <summary>
        /// Builds one CDA document per entity in InfosDoc and sends them as one lot through TD21.
        /// On success, it releases the COM references of the input entities.
        /// </summary>
        public static CodeErreurDMP DMP_EnvoyerDocs(Entite Patient, Entite InfosLot, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.IUnknown, SizeParamIndex = 3)] Entite[] InfosDoc, Int32 TailleInfosDoc, out Entite Resultat)
        {
            Resultat = null;

            // The document array is sized by TailleInfosDoc, while the loop walks InfosDoc, whose
            // length the marshaler also takes from TailleInfosDoc.
            IDocCDA[] Docs = new IDocCDA[TailleInfosDoc];

            int i = 0;

            try
            {
                if (!Protection.Autorisation)
                    Protection.GetExceptionRaison();

                // Six or more documents, counted by either TailleInfosDoc or the array length, are
                // rejected before any CDA generation or transaction. Five passes.
                if (TailleInfosDoc > 5 || InfosDoc.Length > 5)
                    throw new ExceptionsDMP(CodeErreurDMP.DMP_UN_SEUL_DOCUMENT_POUR_PDF);

                // For each entity, GenerationInfosCDA.Generer combines it with the patient's data,
                // and its "chemin" property supplies the file wrapped by DocCDANonStruct. Slots
                // are filled in the same order as InfosDoc.
                foreach (Entite e in InfosDoc)
                {

                    Entite InfosCDA = new Entite();
                    InfosCDA = GenerationInfosCDA.Generer(e, Patient);

                    IDocCDA Doc = new DocCDANonStruct(InfosCDA, e.GetProp<string>("chemin"));
                    Docs[i] = Doc;

                    i += 1;
                }

                // All documents go in a single TD21 call together with the lot information.
                Resultat = TD21_EnvoyerDocs.launch(Patient, InfosLot, Docs);

                // Document transactions report through "status" rather than "code_retour".
                if (!Resultat.GetProp<string>("status").Equals("Success"))
                    throw new ExceptionsDMP(CodeErreurDMP.DMP_FERMETURE); // on utilise celle-ci, par défaut, pour spécifier que la transaction a rendu du Z+

                // on libère les Handles
                foreach (Entite e in InfosDoc)
                {
                    // GetIUnknownForObject adds a reference of its own, and the loop then calls
                    // Release until the count reaches zero. This happens only on the success path,
                    // so after a failure the caller's handles are left as they were.
                    IntPtr unk = Marshal.GetIUnknownForObject(e);
                    while (Marshal.Release(unk) > 0) ;
                }
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }


        /// <summary>
        /// Replaces a published document (InfosDocParent) with a new version described by InfosDoc.
        /// If InfosDoc has no file, the parent's content is downloaded first and resent.
        /// </summary>
        public static CodeErreurDMP DMP_ModifierDoc(Entite Patient, Entite InfosLot, Entite InfosDoc, Entite InfosDocParent, out Entite Resultat)
        {
            Resultat = null;

            IDocCDA[] Docs = new IDocCDA[1];
            int DocTemp = 0;
            // Base name for the downloaded file in the working directory. DocTemp switches to 1
            // only once a download has really happened, and the finally block relies on that.
            String FichierTempo = "FICHIER_TEMPORAIRE";

            try
            {
                if (!Protection.Autorisation)
                    Protection.GetExceptionRaison();

                // on vérifie que l'on a un chemin vers un document
                // si ce n'est pas le cas, on fait un récupérerDoc pour le récupérer
                if (!InfosDoc.Contient("chemin") || InfosDoc.GetProp<string>("chemin") == "")
                {
                    // A missing key and an empty string are treated alike. In both cases TD32
                    // fetches the parent document to FichierTempo.
                    Entite TD32 = TD32_RecupererDoc.launch(Patient, InfosDocParent, FichierTempo);

                    if (!TD32.GetProp<string>("status").Equals("Success"))
                        throw new ExceptionsDMP(CodeErreurDMP.DMP_FERMETURE); // on utilise celle-ci, par défaut, pour spécifier que la transaction a rendu du Z+

                    // For example, an extension of "pdf" gives "FICHIER_TEMPORAIRE.pdf" as the
                    // file the new version is built from.
                    InfosDoc.SetProp("chemin", FichierTempo + "." + TD32.GetProp<string>("extension"));
                    DocTemp = 1;
                }

                Entite InfosCDA = new Entite();

                // The parent's "OID" property is copied into InfosDoc under "oid" before CDA
                // generation, so the generated metadata refers to the parent document.
                InfosDoc["oid"] = InfosDocParent.GetProp<string>("OID");
                InfosCDA = GenerationInfosCDA.Generer(InfosDoc, Patient);

                IDocCDA Doc = new DocCDANonStruct(InfosCDA, InfosDoc.GetProp<string>("chemin"));
                Docs[0] = Doc;

                // TD21_ModifierDoc receives the single-document array plus the parent entity,
                // which distinguishes it from the TD21 call in DMP_EnvoyerDocs.
                Resultat = TD21_ModifierDoc.launch(Patient, InfosLot, Docs, InfosDocParent);

                if (!Resultat.GetProp<string>("status").Equals("Success"))
                    throw new ExceptionsDMP(CodeErreurDMP.DMP_FERMETURE); // on utilise celle-ci, par défaut, pour spécifier que la transaction a rendu du Z+

                // on libère le Handle
                IntPtr unk = Marshal.GetIUnknownForObject(InfosDoc);
                while (Marshal.Release(unk) > 0) ;
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            finally
            {
                // The temporary files are removed however the modification ends, so neither a
                // failure nor an error leaves a download behind.
                if (DocTemp == 1)
                {
                    // Besides the downloaded file named in "chemin", a FICHIER_TEMPORAIRE.html is
                    // also deleted. Because this runs in finally, it happens before any status
                    // code from the try or catch blocks is returned.
                    System.IO.File.Delete(FichierTempo + ".html");
                    System.IO.File.Delete(InfosDoc.GetProp<string>("chemin"));
                }
            }
            return CodeErreurDMP.SUCCES;
        }


        /// <summary>
        /// Searches with the given filters and fills TabEntite, sized by TailleTabEntite. Like
        /// DMP_TesterExistenceDMP and DMP_MAJAutorisation, it does not consult
        /// Protection.Autorisation.
        /// </summary>
        public static CodeErreurDMP DMP_RechercherDocs(Entite Patient, Entite Filtres, [Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.IUnknown, SizeParamIndex = 3)] Entite[] TabEntite, Int32 TailleTabEntite, out Int32 NbDocs, out Entite Resultat)
        {
            NbDocs = 0;
            Resultat = null;
            try
            {
                // The last launch argument is always null from this entry point.
                Resultat = TD31_RechercherDocs.launch(Patient, Filtres, TabEntite, out NbDocs, null);

                if (!Resultat.GetProp<string>("status").Equals("Success"))
                    throw new ExceptionsDMP(CodeErreurDMP.DMP_FERMETURE); // on utilise celle-ci, par défaut, pour spécifier que la transaction a rendu du Z+

                // For example, a TailleTabEntite of 20 and nb_resultats of 25 returns
                // DMP_TROP_DE_RESULTATS after "status" has already passed.
                if (Resultat.GetProp<int>("nb_resultats") > TailleTabEntite)
                    throw new ExceptionsDMP(CodeErreurDMP.DMP_TROP_DE_RESULTATS);
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }


        /// <summary>
        /// Saves the document described by InfosDoc to the caller's Chemin through TD32, the same
        /// transaction DMP_ModifierDoc uses for its download.
        /// </summary>
        public static CodeErreurDMP DMP_EnregistrerDocSous(Entite Patient, Entite InfosDoc, String Chemin, out Entite Resultat)
        {
            Resultat = null;
            try
            {
                if (!Protection.Autorisation)
                    Protection.GetExceptionRaison();

                Resultat = TD32_RecupererDoc.launch(Patient, InfosDoc, Chemin);

                if (!Resultat.GetProp<string>("status").Equals("Success"))
                    throw new ExceptionsDMP(CodeErreurDMP.DMP_FERMETURE); // on utilise celle-ci, par défaut, pour spécifier que la transaction a rendu du Z+
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }


        /// <summary>
        /// Passes the Masquage value unchanged to TD33a. This entry point does not check its range.
        /// </summary>
        public static CodeErreurDMP DMP_MAJMasquageDoc(Entite Patient, Entite InfosDoc, Int16 Masquage, out Entite Resultat)
        {
            Resultat = null;

            try
            {
                if (!Protection.Autorisation)
                    Protection.GetExceptionRaison();

                Resultat = TD33a_MasquerDoc.launch(Patient, InfosDoc, Masquage);

                if (!Resultat.GetProp<string>("status").Equals("Success"))
                    throw new ExceptionsDMP(CodeErreurDMP.DMP_FERMETURE); // on utilise celle-ci, par défaut, pour spécifier que la transaction a rendu du Z+
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }


        /// <summary>
        /// Runs TD33b with the patient and document entities; only "status" decides success.
        /// </summary>
        public static CodeErreurDMP DMP_RendreVisibleDoc(Entite Patient, Entite InfosDoc, out Entite Resultat)
        {
            Resultat = null;

            try
            {
                if (!Protection.Autorisation)
                    Protection.GetExceptionRaison();

                Resultat = TD33b_RendreVisibleDoc.launch(Patient, InfosDoc);

                if (!Resultat.GetProp<string>("status").Equals("Success"))
                    throw new ExceptionsDMP(CodeErreurDMP.DMP_FERMETURE); // on utilise celle-ci, par défaut, pour spécifier que la transaction a rendu du Z+
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }


        /// <summary>
        /// Runs TD33c with the patient and document entities, using the same status test as the
        /// other TD33 entry points.
        /// </summary>
        public static CodeErreurDMP DMP_DepublierDoc(Entite Patient, Entite InfosDoc, out Entite Resultat)
        {
            Resultat = null;

            try
            {
                if (!Protection.Autorisation)
                    Protection.GetExceptionRaison();

                Resultat = TD33c_DepublierDoc.launch(Patient, InfosDoc);

                if (!Resultat.GetProp<string>("status").Equals("Success"))
                    throw new ExceptionsDMP(CodeErreurDMP.DMP_FERMETURE); // on utilise celle-ci, par défaut, pour spécifier que la transaction a rendu du Z+
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }


        /// <summary>
        /// Passes the Archivage value unchanged to TD33d, following the same pattern as
        /// DMP_MAJMasquageDoc.
        /// </summary>
        public static CodeErreurDMP DMP_MAJArchivageDoc(Entite Patient, Entite InfosDoc, Int16 Archivage, out Entite Resultat)
        {
            Resultat = null;

            try
            {
                if (!Protection.Autorisation)
                    Protection.GetExceptionRaison();

                Resultat = TD33d_ArchiverDoc.launch(Patient, InfosDoc, Archivage);

                if (!Resultat.GetProp<string>("status").Equals("Success"))
                    throw new ExceptionsDMP(CodeErreurDMP.DMP_FERMETURE); // on utilise celle-ci, par défaut, pour spécifier que la transaction a rendu du Z+
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }


        /// <summary>
        /// Computes a value from the first name, birth date and NIR, and writes it to Buf. Unlike
        /// the other buffer entry points, no size comes from the caller.
        /// </summary>
        public static CodeErreurDMP DMP_CalculerINSC(string Prenom, string DateNaissance, string NIR, IntPtr Buf)
        {
            try
            {
                // on raz le buffer de sortie
                Utils.CopyStringToPtr("", Buf, 1);

                string INSC = LibDMP.Tools.INSC.CalculerINSC(Prenom, DateNaissance, NIR);
                // The length 23 is fixed here rather than supplied by the caller, so Buf must be
                // large enough for whatever CopyStringToPtr writes with that length.
                Utils.CopyStringToPtr(INSC, Buf, 23); // on en profite pour tronquer à la bonne taille et/ou remplir d'espaces le buffer 
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }

        /// <summary>
        /// The result reaches the caller through Result, and the return value reports only whether
        /// the check could run.
        /// </summary>
        public static CodeErreurDMP DMP_INSCEstValide(string INSC, out bool Result)
        {
            // Result is preset to false, so any failure also leaves the caller with false.
            Result = false;
            try
            {
                Result = LibDMP.Tools.INSC.isCleValide(INSC);
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }

        /// <summary>
        /// Creates an empty Entite and hands it to the caller as a handle for the property entry
        /// points and for DMP_LibererEntite.
        /// </summary>
        public static CodeErreurDMP DMP_AllouerEntite(out Entite Handle) 
        {
            Handle = null;
            try
            {
                Handle = new Entite();
            }
            catch (Exception e)
            {
                // This entry point has only the general catch, so every exception that reaches it
                // goes through the inner-exception and HRESULT mapping.
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }

        /// <summary>
        /// Forwards the handle and the Recursif flag unchanged to Entite.LibererEntite.
        /// </summary>
        public static CodeErreurDMP DMP_LibererEntite(Entite Handle, Boolean Recursif)
        {
            try
            {
                Entite.LibererEntite(Handle, Recursif);
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }

        public static CodeErreurDMP DMP_LstProp(Entite Handle, IntPtr Buf, Int32 TailleBuf)
        {
            try
            {
                // on raz le buffer de sortie
                Utils.CopyStringToPtr("", Buf, 1);

                // Copies the entity's ListeProprietes string into the caller's buffer of TailleBuf
                // characters.
                string Liste = Handle.ListeProprietes;
                Utils.CopyStringToPtr(Liste, Buf, TailleBuf);
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }

        /// <summary>
        /// Reads one property as a string into the caller's buffer. The buffer is cleared first, so
        /// a failed read leaves an empty string rather than earlier content.
        /// </summary>
        public static CodeErreurDMP DMP_GetProp(Entite Handle, string Cle, IntPtr Buf, Int32 TailleBuf)
        {
            try
            {
                // on raz le buffer de sortie
                Utils.CopyStringToPtr("", Buf, 1);
                String Val = Handle.GetProp<string>(Cle);
                // When GetProp<string> yields null, nothing more is written and the caller sees
                // the empty string from the clearing step.
                if (Val != null)
                    Utils.CopyStringToPtr(Val, Buf, TailleBuf);
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }

        /// <summary>
        /// Same as DMP_GetProp, but it also reports through EstUnHandle whether the stored value is
        /// itself an entity.
        /// </summary>
        public static CodeErreurDMP DMP_GetPropHandle(Entite Handle, string Cle, IntPtr Buf, Int32 TailleBuf, out Boolean EstUnHandle)
        {
            EstUnHandle = false;
            try
            {
                // on raz le buffer de sortie
                Utils.CopyStringToPtr("", Buf, 1);
                String Val = Handle.GetProp<string>(Cle);
                // The raw value's runtime type must be exactly Entite. A null value makes ?.
                // produce null, which never equals typeof(Entite), so the flag stays false.
                EstUnHandle = (Handle.GetProp(Cle)?.GetType() == typeof(Entite));
                
                if (Val != null)
                    Utils.CopyStringToPtr(Val, Buf, TailleBuf);
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }

        /// <summary>
        /// Stores a string value under Cle, passing both to Entite.SetProp unchanged.
        /// </summary>
        public static CodeErreurDMP DMP_SetProp(Entite Handle, string Cle, string Val)
        {
            try
            {
                Handle.SetProp(Cle, Val);
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }

        /// <summary>
        /// Same as DMP_SetProp, but the value passed is an Entite, which lets DMP_GetPropHandle
        /// find an entity under Cle.
        /// </summary>
        public static CodeErreurDMP DMP_SetPropHandle(Entite Handle, string Cle, Entite Val)
        {
            try
            {
                Handle.SetProp(Cle, Val);
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }

        /*
         * Récupère la version de la DLL
         */
        public static CodeErreurDMP DMP_GetVersionDLL(IntPtr Buf, Int32 TailleBuf)
        {
            try
            {
                // on raz le buffer de sortie
                Utils.CopyStringToPtr("", Buf, 1);
                // The buffer is cleared before the lookup, so a failure leaves the caller an empty
                // string rather than earlier content.
                string VersionDLL = LibDMP.Tools.VersionDLL.GetVersionDLL();
                Utils.CopyStringToPtr(VersionDLL, Buf, TailleBuf);
            }
            catch (ExceptionsDMP e) { return (e.CodeErreur); }
            catch (Exception e)
            {
                if (e.InnerException is ExceptionsDMP) return ((ExceptionsDMP)e.InnerException).CodeErreur;
                TraceDMP.TraceExc(e);
                return (CodeErreurDMP)Marshal.GetHRForException(e);
            }
            return CodeErreurDMP.SUCCES;
        }
    }
}
