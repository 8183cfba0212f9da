using System;
using System.IO;
using LibDMP.Document;
using LibDMP.DLL;
using LibDMP.Requetes;
using LibDMP.Tools;
using LibDMP.Trace_Exception;
using Xunit;

namespace LibDMP.Tests
{
    /// <summary>
    /// What the transaction tests share: patients, records, documents, searches, each as the host
    /// gives them and as the exports run them.
    /// </summary>
    internal static class Dmp
    {
        private static int s_Numero;

        /// <summary>
        /// A new patient (INS-C of his own) with what creating his record asks for
        /// </summary>
        public static Entite Patient(string Prenom)
        {
            string NIR = "1800175" + (++s_Numero).ToString("D6");
            Entite P = new Entite();
            P["insc"] = INSC.CalculerINSC(Prenom, "19800115", NIR);
            P["nom_usuel"] = "DUPONT";
            P["prenom"] = Prenom;
            P["sexe"] = "M";
            P["date_naissance"] = "19800115";
            P["cv_nom_usuel"] = "DUPONT";
            P["cv_prenom"] = Prenom;
            P["cv_date_naissance"] = "19800115";
            P["date_consentement"] = DateTime.Now.ToString("yyyyMMddHHmmss");
            P["opposition_bris_de_glace"] = "false";
            P["opposition_acces_urgence"] = "false";
            P["id_pat"] = "PAT" + s_Numero;
            P["pays_naissance"] = "FRANCE";
            P["adr1"] = "1 RUE DE LA PAIX";
            P["cp"] = "69001";
            P["commune"] = "LYON";
            P["pays"] = "FRANCE";
            return P;
        }

        /// <summary>
        /// A guarded export: the licence check refuses it
        /// </summary>
        public static void Refus(CodeErreurDMP Code)
        {
            Assert.Equal(CodeErreurDMP.NO_RIGHT_ERROR, Code);
        }

        /// <summary>
        /// The patient's record, created as DMP_CreerDMP does behind its licence check
        /// </summary>
        public static Entite Dossier(string Prenom, Entite Representant = null)
        {
            Entite P = Patient(Prenom);
            Assert.Equal("AA", TD11_CreerDMP.launch(P, Representant).GetProp<string>("code_retour"));
            return P;
        }

        /// <summary>
        /// A text file in the current (temporary) folder
        /// </summary>
        public static string Fichier(string Texte)
        {
            string Chemin = Path.GetFullPath(Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(Chemin, Texte);
            return Chemin;
        }

        public static Entite InfosDoc(string Titre, bool VisiblePatient = true)
        {
            Entite D = new Entite();
            D["type_doc"] = "11488-4";
            D["titre"] = Titre;
            D["commentaire"] = "Consultation du jour";
            D["visible_patient"] = VisiblePatient.ToString();
            D["masque_ps"] = "false";
            D["cadre_exercice"] = "AMBULATOIRE";
            D["chemin"] = Fichier("Compte rendu : " + Titre);
            return D;
        }

        /// <summary>
        /// The documents sent as DMP_EnvoyerDocs does behind its licence check: the CDA of each
        /// file, then TD21_EnvoyerDocs
        /// </summary>
        public static Entite Envoyer(Entite Patient, params Entite[] InfosDoc)
        {
            IDocCDA[] Docs = new IDocCDA[InfosDoc.Length];
            for (int i = 0; i < InfosDoc.Length; i++)
                Docs[i] = new DocCDANonStruct(GenerationInfosCDA.Generer(InfosDoc[i], Patient), InfosDoc[i].GetProp<string>("chemin"));
            Entite Lot = new Entite();
            Lot["titre"] = "Lot de test";
            return TD21_EnvoyerDocs.launch(Patient, Lot, Docs);
        }

        /// <summary>
        /// The patient's documents found through DMP_RechercherDocs
        /// </summary>
        public static Entite[] Rechercher(Entite Patient, Entite Filtres = null)
        {
            if (Filtres == null) Filtres = new Entite();
            // The host gives every filter (ListeProprietes is searched as text: "multi_type_doc"
            // holds "type_doc"); the documents of the tests' type, not the batches' signatures
            if (!Filtres.Contient("tout")) Filtres["tout"] = "false";
            Filtres["type_doc"] = "11488-4";
            Filtres["oid_type_doc"] = "2.16.840.1.113883.6.1";
            Filtres["multi_type_doc"] = null;
            Entite[] Docs = new Entite[10];
            int Nb;
            Entite Resultat;
            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_RechercherDocs(Patient, Filtres, Docs, Docs.Length, out Nb, out Resultat));
            Array.Resize(ref Docs, Nb);
            return Docs;
        }

        /// <summary>
        /// The one document of a patient, sent then found
        /// </summary>
        public static Entite Document(Entite Patient, Entite InfosDoc)
        {
            Assert.Equal("Success", Envoyer(Patient, InfosDoc).GetProp<string>("status"));
            return Assert.Single(Rechercher(Patient));
        }
    }
}
