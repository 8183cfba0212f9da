/*
 * Runs the DMP record and access transactions end to end. Each fact builds a fresh patient with
 * the Dmp helpers and, for a guarded export, first sees it refused by the licence check. It then
 * calls the matching TD transaction directly and checks both its answer and what later reads show.
 * Exports without that check are called directly and must return SUCCES. Record transactions
 * answer "AA", while the list and access ones answer "DMPOk". The Collection attribute keeps these
 * facts from running in parallel with other classes of the DMP collection.
 */
using System.IO;
using LibDMP.DLL;
using LibDMP.Requetes;
using LibDMP.Tools;
using LibDMP.Trace_Exception;
using Xunit;

namespace LibDMP.Tests
{
    /// <summary>
    /// The patient's record, the authorisations on it and the patient's access, against the DMP
    /// stand-in. A guarded export shows its refusal, then its transaction runs as the export
    /// calls it, with the export's check of the answer.
    /// </summary>
    [Collection("DMP")]
    public class DossierTests
    {
        [Fact]
        public void TesterExistenceDMPGivesTheRecordOfAKnownPatient()
        {
            Entite P = Dmp.Dossier("ALICE");
            Entite Resultat;
            // The existence test is not refused by the licence check and returns the record's
            // identity and status.
            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_TesterExistenceDMP(P, out Resultat));
            Assert.Equal("OK", Resultat.GetProp<string>("response_code"));
            Assert.Equal(P.GetProp<string>("insc"), Resultat.GetProp<string>("insc"));
            Assert.Equal("DUPONT", Resultat.GetProp<string>("nom_usuel"));
            Assert.Equal("ALICE", Resultat.GetProp<string>("prenom"));
            Assert.Equal("19800115", Resultat.GetProp<string>("date_naissance"));
            Assert.Equal("active", Resultat.GetProp<string>("status_code"));
        }

        [Fact]
        public void TesterExistenceDMPFindsNoRecordForAnUnknownPatient()
        {
            Entite Resultat;
            // For a patient never created the export still returns SUCCES; the absence shows only
            // in response_code and in the missing insc.
            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_TesterExistenceDMP(Dmp.Patient("BRUNO"), out Resultat));
            Assert.NotEqual("OK", Resultat.GetProp<string>("response_code"));
            Assert.False(Resultat.Contient("insc"));
        }

        [Fact]
        public void CreerDMPCreatesTheRecordOnceBehindTheLicenceCheck()
        {
            Entite P = Dmp.Patient("CELINE");
            Entite Resultat;
            Dmp.Refus(FctExportees.DMP_CreerDMP(P, null, out Resultat));

            // Called directly the transaction creates the record and echoes the patient's insc and
            // first name.
            Resultat = TD11_CreerDMP.launch(P, null);
            Assert.Equal("AA", Resultat.GetProp<string>("code_retour"));
            Assert.Equal(P.GetProp<string>("insc"), Resultat.GetProp<string>("insc"));
            Assert.Equal("CELINE", Resultat.GetProp<string>("prenom"));

            // A second creation is refused by the service
            Resultat = TD11_CreerDMP.launch(P, null);
            // A second creation for the same insc returns "AE" with a non-empty code_erreur.
            Assert.Equal("AE", Resultat.GetProp<string>("code_retour"));
            Assert.NotEqual("", Resultat.GetProp<string>("code_erreur"));
        }

        [Fact]
        public void LireDonneesPatientReadsThePatientAndHisRepresentative()
        {
            Entite Representant = new Entite();
            Representant["qualite"] = "MTH";
            Representant["nom"] = "DUPONT";
            Representant["prenom"] = "MARIE";
            Representant["adr1"] = "2 RUE DE LA PAIX";
            Representant["cp"] = "69001";
            Representant["commune"] = "LYON";
            Representant["tel_portable"] = "0611111111";
            Entite P = Dmp.Dossier("DAVID", Representant);
            Entite Resultat, Lu;
            Dmp.Refus(FctExportees.DMP_LireDonneesPatient(P, out Lu, out Resultat));

            // The representative given at creation comes back as a separate Entite through the out
            // parameter.
            Resultat = TD13a_LireDonneesPatient.launch(P, out Lu);
            Assert.Equal("AA", Resultat.GetProp<string>("code_retour"));
            Assert.Equal("DAVID", Resultat.GetProp<string>("prenom"));
            Assert.Equal("M", Resultat.GetProp<string>("sexe"));
            Assert.Equal("MTH", Lu.GetProp<string>("qualite"));
            Assert.Equal("MARIE", Lu.GetProp<string>("prenom"));
            Assert.Equal("LYON", Lu.GetProp<string>("commune"));
            Assert.Equal("0611111111", Lu.GetProp<string>("tel_portable"));
        }

        [Fact]
        public void MAJDonneesPatientChangesWhatTheRecordHolds()
        {
            Entite P = Dmp.Dossier("EMMA");
            // Fields changed on P before the update must be read back from the record afterwards.
            P["email"] = "emma@example.org";
            P["commune"] = "NANTES";
            Entite Resultat;
            Dmp.Refus(FctExportees.DMP_MAJDonneesPatient(P, null, out Resultat));

            Resultat = TD13b_MAJDonneesPatient.launch(P, null);
            Assert.Equal("AA", Resultat.GetProp<string>("code_retour"));
            Entite Representant;
            Entite Lu = TD13a_LireDonneesPatient.launch(P, out Representant);
            Assert.Equal("emma@example.org", Lu.GetProp<string>("email"));
            Assert.Equal("NANTES", Lu.GetProp<string>("commune"));
        }

        [Fact]
        public void FermerDMPClosesTheRecord()
        {
            Entite P = Dmp.Dossier("FABIEN");
            Entite Resultat;
            Dmp.Refus(FctExportees.DMP_FermerDMP(P, "Demande du patient", out Resultat));

            // The reason passed to TD14 is stored: the existence test then shows it with the
            // terminated status and a closing date.
            Resultat = TD14_FermerDMP.launch(P, "Demande du patient", null);
            Assert.Equal("AA", Resultat.GetProp<string>("code_retour"));
            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_TesterExistenceDMP(P, out Resultat));
            Assert.Equal("terminated", Resultat.GetProp<string>("status_code"));
            Assert.NotEqual("", Resultat.GetProp<string>("date_fermeture"));
            Assert.Equal("Demande du patient", Resultat.GetProp<string>("motif_fermeture"));
        }

        [Fact]
        public void AClosedRecordIsRefused()
        {
            Entite P = Dmp.Dossier("FLORA");
            // Closing with no reason. After that, reading the patient data no longer gives "AA"
            // and sending a document gives "Failure".
            Assert.Equal("AA", TD14_FermerDMP.launch(P, null, null).GetProp<string>("code_retour"));
            Entite Representant;
            Assert.NotEqual("AA", TD13a_LireDonneesPatient.launch(P, out Representant).GetProp<string>("code_retour"));
            Assert.Equal("Failure", Dmp.Envoyer(P, Dmp.InfosDoc("Refuse")).GetProp<string>("status"));
        }

        [Fact]
        public void ReactiverDMPReopensAClosedRecord()
        {
            Entite P = Dmp.Dossier("GAEL");
            Assert.Equal("AA", TD14_FermerDMP.launch(P, null, null).GetProp<string>("code_retour"));
            Entite Resultat;
            Dmp.Refus(FctExportees.DMP_ReactiverDMP(P, out Resultat));

            // Reactivation takes the closed record back to active.
            Resultat = TD12_ReactiverDMP.launch(P);
            Assert.Equal("AA", Resultat.GetProp<string>("code_retour"));
            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_TesterExistenceDMP(P, out Resultat));
            Assert.Equal("active", Resultat.GetProp<string>("status_code"));
        }

        private static Entite[] Autorisations(Entite P, string Mode)
        {
            // Lists into a 10-slot array and cuts it to the Nb entries filled.
            Entite[] Liste = new Entite[10];
            int Nb;
            Entite Resultat = TD16_ListerAutorisations.launch(P, Mode, Liste, out Nb);
            Assert.Equal("DMPOk", Resultat.GetProp<string>("code_retour"));
            System.Array.Resize(ref Liste, Nb);
            return Liste;
        }

        private static string Autorisation(Entite P)
        {
            // Reads the professional's authorisation on the record from the existence test.
            Entite Resultat;
            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_TesterExistenceDMP(P, out Resultat));
            return Resultat.GetProp<string>("autorisation");
        }

        [Fact]
        public void MAJAutorisationRemovesAndGivesBackTheProfessionalsAuthorisation()
        {
            Entite P = Dmp.Dossier("HUGO");
            Assert.Equal("VALIDE", Autorisation(P));
            Entite Resultat;
            // SUPPRESSION moves the authorisation from VALIDE to NULLE and AJOUT gives it back,
            // both through the export called directly.
            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_MAJAutorisation(P, "SUPPRESSION", null, out Resultat));
            Assert.Equal("NULLE", Autorisation(P));

            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_MAJAutorisation(P, "AJOUT", null, out Resultat));
            Assert.Equal("VALIDE", Autorisation(P));
        }

        [Fact]
        public void ListerAutorisationsListsTheProfessionalsOnTheRecord()
        {
            Entite P = Dmp.Dossier("INES");
            Entite Resultat;
            int Nb;
            Dmp.Refus(FctExportees.DMP_ListerAutorisations(P, "TOUTE", new Entite[10], 10, out Nb, out Resultat));

            // A fresh record carries one authorisation, that of the creating professional, matched
            // on SessionDMP.NIR.
            Entite Auteur = Assert.Single(Autorisations(P, "TOUTE"));
            Assert.Equal(SessionDMP.NIR, Auteur.GetProp<string>("nir"));
            Assert.Equal("MEDECIN-TEST", Auteur.GetProp<string>("nom"));
            Assert.Equal("PS", Auteur.GetProp<string>("nir_type"));
        }

        [Fact]
        public void ListerDMPAutorisesListsTheRecordsTheProfessionalMayOpen()
        {
            Entite P = Dmp.Dossier("JULES");
            Entite Resultat;
            int Nb;
            Entite[] Liste = new Entite[50];
            Dmp.Refus(FctExportees.DMP_ListerDMPAutorises("LASTAUTORIZATION", "", Liste, Liste.Length, out Nb, out Resultat));

            // Records made by other facts may be listed too. The patient's record is therefore
            // found by insc, with empty slots skipped as null, and nb_resultats must not exceed
            // the 50-slot capacity.
            Resultat = TD04_ListerDMPAutorises.launch("LASTAUTORIZATION", "", Liste, out Nb);
            Assert.Equal("DMPOk", Resultat.GetProp<string>("code_retour"));
            Assert.True(Resultat.GetProp<int>("nb_resultats") <= Liste.Length);
            Entite Dossier = System.Array.Find(Liste, D => D != null && D.GetProp<string>("insc", "") == P.GetProp<string>("insc"));
            Assert.NotNull(Dossier);
            Assert.Equal("JULES", Dossier.GetProp<string>("prenom"));
        }

        private static Entite Acces(Entite P)
        {
            // Creates the patient access on an email channel; the access facts call this first.
            Entite Acces = TD15a_CreerAccesPatient.launch(P, "EMAIL", "patient@example.org");
            Assert.Equal("DMPOk", Acces.GetProp<string>("code_retour"));
            return Acces;
        }

        [Fact]
        public void CreerAccesPatientGivesALoginAndPasswordThenTheAccessForm()
        {
            Entite P = Dmp.Dossier("KARINE");
            Entite Resultat;
            Dmp.Refus(FctExportees.DMP_CreerAccesPatient(P, "EMAIL", "patient@example.org", out Resultat));

            Resultat = Acces(P);
            Assert.NotEqual("", Resultat.GetProp<string>("login"));
            Assert.NotEqual("", Resultat.GetProp<string>("password"));
            Formulaire(P, Resultat);
        }

        [Fact]
        public void MAJCanalOTPAddsAChannelToThePatientsAccess()
        {
            Entite P = Dmp.Dossier("LEON");
            Entite Resultat;
            Dmp.Refus(FctExportees.DMP_MAJCanalOTP(P, "AJOUT", "SMS", "0600000000", out Resultat));

            Acces(P);
            // Acces runs first so the patient has an access to add the SMS channel to.
            Assert.Equal("DMPOk", TD15b_MAJCanalOTP.launch(P, "SMS", "0600000000", "AJOUT").GetProp<string>("code_retour"));
        }

        [Fact]
        public void MAJAccesPatientGivesANewPasswordThenTheAccessForm()
        {
            Entite P = Dmp.Dossier("MANON");
            Entite Resultat;
            Dmp.Refus(FctExportees.DMP_MAJAccesPatient(P, out Resultat));

            Entite Premier = Acces(P);
            // Renewing the access keeps the login and issues a different password.
            Resultat = TD15d_MAJAccesPatient.launch(P);
            Assert.Equal("DMPOk", Resultat.GetProp<string>("code_retour"));
            Assert.Equal(Premier.GetProp<string>("login"), Resultat.GetProp<string>("login"));
            Assert.NotEqual(Premier.GetProp<string>("password"), Resultat.GetProp<string>("password"));
            Formulaire(P, Resultat);
        }

        private static void Formulaire(Entite P, Entite Acces)
        {
            // The form must be written to the current directory and start with the PDF header.
            string Chemin = LibDMP.DLL.Formulaire.GestionFormulaire("formulaire-acces-patient.pdf", P, Acces);
            Assert.Equal(Directory.GetCurrentDirectory(), Path.GetDirectoryName(Chemin));
            Assert.StartsWith("%PDF", File.ReadAllText(Chemin));
        }
    }
}
