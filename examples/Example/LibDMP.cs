/*
 * Drives the exported DMP functions the way a host would: init with the settings, then the version
 * and an error label read into one unmanaged buffer, then an INSC computed and checked. Only when
 * both SOFTHSM2_CONF and SI_DMP_DOMAIN are set does it open a card session, check a record and
 * search its documents, before term. The 256-byte buffer is shared by every text call and is freed
 * at the end even on failure.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using LibDMP.DLL;
using LibDMP.Trace_Exception;

namespace Example
{
    static partial class Program
    {
        static partial void LibDMP()
        {
            Titre("LibDMP");
            IntPtr Buf = Marshal.AllocHGlobal(256);
            try
            {
                // The settings the host gives; the ressources folder ships next to LibDMP.dll
                var Opt = new global::LibDMP.Tools.Entite();
                Opt["ressources"] = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ressources");
                Opt["lps_id"] = "1.2.250.1.999.1";
                Opt["lps_nom"] = "Example";
                Opt["lps_version"] = "1.0";
                Opt["lps_id_homologation_dmp"] = "HOMOLOGATION";
                Opt["oid_societe"] = "1.2.250.1.999";
                Opt["oid_lps"] = "1";
                // The DMP stand-in and the time server of this machine (see the README)
                Opt["si_dmp_domain"] = Environment.GetEnvironmentVariable("SI_DMP_DOMAIN") ?? "127.0.0.1";
                Opt["serveur_ntp"] = "127.0.0.1";
                Opt["editeur_id"] = "EXAMPLE";
                Console.WriteLine("DMP_InitLIB: " + FctExportees.DMP_InitLIB(Opt));

                // Each text call is told the buffer holds 256 bytes, and its text is read out of
                // Buf right after the call, because the next call writes over it.
                FctExportees.DMP_GetVersionDLL(Buf, 256);
                Console.WriteLine("DMP_GetVersionDLL: " + Chaine(Buf));

                // The enum is cast to short, the code type the exported function takes, and that
                // number is also what gets printed.
                FctExportees.DMP_GetLibelleErreur((short)CodeErreurDMP.AS_CLOSED, Buf, 256);
                Console.WriteLine("DMP_GetLibelleErreur(" + (short)CodeErreurDMP.AS_CLOSED + "): " + Chaine(Buf));

                FctExportees.DMP_CalculerINSC("Hélène", "19800115", "2800175123456", Buf);
                string INSC = Chaine(Buf);
                bool Valide;
                FctExportees.DMP_INSCEstValide(INSC, out Valide);
                Console.WriteLine("DMP_CalculerINSC: " + INSC + " (key valid: " + Valide + ")");

                if (Environment.GetEnvironmentVariable("SOFTHSM2_CONF") == null || Environment.GetEnvironmentVariable("SI_DMP_DOMAIN") == null)
                    Console.WriteLine("Session, record and documents: set up the card and start the DMP stand-in as the README says (SOFTHSM2_CONF, LD_LIBRARY_PATH, SI_DMP_DOMAIN)");
                else
                    Session(INSC);

                // Runs whether or not the session part was attempted.
                Console.WriteLine("DMP_TermLIB: " + FctExportees.DMP_TermLIB());
            }
            finally
            {
                Marshal.FreeHGlobal(Buf);
            }
        }

        // Against the stand-ins: the card's session, then a patient's record and documents
        static void Session(string INSC)
        {
            // The files the transactions write go to the current folder: a temporary one
            string Dossier = Path.Combine(Path.GetTempPath(), "libdmp-example");
            Directory.CreateDirectory(Dossier);
            // Changes the current folder for the whole process, and it stays changed after Session
            // returns.
            Directory.SetCurrentDirectory(Dossier);

            var InfosAS = new global::LibDMP.Tools.Entite();
            InfosAS["nir"] = "899700012345";
            InfosAS["code_porteur"] = "1234";
            InfosAS["presence_carte"] = "true";
            var InfosSit = new global::LibDMP.Tools.Entite();
            InfosSit["num_sit"] = "1";
            global::LibDMP.Tools.Entite InfosCPS, Resultat;
            Console.WriteLine("DMP_OuvrirSessionAS: " + FctExportees.DMP_OuvrirSessionAS(InfosAS, InfosSit, out InfosCPS));

            var Patient = new global::LibDMP.Tools.Entite();
            Patient["insc"] = INSC;
            // The inner GetProp is evaluated first and becomes the default, so code_retour is
            // shown only when response_code is missing, and "" when both are missing.
            Console.WriteLine("DMP_TesterExistenceDMP: " + FctExportees.DMP_TesterExistenceDMP(Patient, out Resultat)
                + (Resultat != null ? " (response " + Resultat.GetProp<string>("response_code", Resultat.GetProp<string>("code_retour", "")) + ")" : ""));

            var Filtres = new global::LibDMP.Tools.Entite();
            Filtres["tout"] = "false";
            Filtres["type_doc"] = "";
            Filtres["multi_type_doc"] = null;
            // Room for ten results; the array's length is passed along with it, and Nb gives the
            // count of documents that is printed.
            var Docs = new global::LibDMP.Tools.Entite[10];
            int Nb;
            Console.WriteLine("DMP_RechercherDocs: " + FctExportees.DMP_RechercherDocs(Patient, Filtres, Docs, Docs.Length, out Nb, out Resultat) + " (" + Nb + " documents)");
        }
    }
}
