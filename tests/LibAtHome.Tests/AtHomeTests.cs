/*
 * Integration tests drive the library's exported functions (FctExportees) and its client classes
 * against a ServeurAtHome process run under mono on 127.0.0.1. A collection fixture starts that
 * process once for every test of the "AtHome" collection and writes the two service addresses it
 * prints into the host's appSettings. On disposal, the fixture unloads the library, kills the
 * process, removes those keys and deletes its temp folder. Each test that loads the library calls
 * AtHome_InitLIB through Init, and the test class calls AtHome_TermLIB in Dispose, so every test
 * begins with the library unloaded. Tests that need the library's static state untouched run
 * inside a fresh AppDomain.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Configuration;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Garsaza.AtHome.AtHomeClient;
using Garsaza.AtHome.AtHomeClient.Medicament;
using Garsaza.AtHome.MedicalDomain.IO.Enum;
using Garsaza.AtHome.MedicalDomain.IO.Model;
using LibAtHome.AtHome;
using LibAtHome.DLL;
using LibAtHome.Trace_Exception;
using LibEntite.Tools;
using Xunit;

namespace LibAtHome.Tests
{
    /// <summary>
    /// Runs the stand-in (mono stubs/ServeurAtHome, copied beside the tests) on a free port of
    /// 127.0.0.1 with its start data, and points the host program's settings at it: this test
    /// assembly's .config, which the xunit console runner gives the test domain. Mono reads those
    /// settings once, at the domain's first network use, so they are written before any.
    /// </summary>
    public class ServeurFixture : IDisposable
    {
        /// <summary>
        /// A GUID in "N" format (32 hex digits, no dashes) makes the folder unique to this fixture.
        /// It is the "ressources" folder given to InitLIB and is deleted recursively in Dispose.
        /// </summary>
        public readonly string Dossier = Path.Combine(Path.GetTempPath(), "athome-" + Guid.NewGuid().ToString("N"));
        public string UrlCustomerWebService, UrlAuthenticationWebService;
        /// <summary>
        /// Demarrer overwrites this, so Arreter only ever stops the most recently started process.
        /// </summary>
        Process serveur;

        public ServeurFixture()
        {
            Directory.CreateDirectory(Dossier);
            // The real port is read back from the printed addresses.
            // AnUnreachablePortalGivesProblemeConnexion reuses it to restart the server on the
            // same port.
            Demarrer("0");
            // This must follow Demarrer, which fills both addresses, and it must happen before any
            // network use.
            Reglages(UrlCustomerWebService, UrlAuthenticationWebService);
        }

        /// <summary>Starts the stand-in and reads the two settings it prints.</summary>
        public void Demarrer(string port)
        {
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            // Both paths are quoted so that a base directory containing spaces stays one argument.
            // UseShellExecute must be false for the streams to be redirected.
            serveur = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "ServeurAtHome.exe") + "\" " + port + " \"" + Path.Combine(bin, "donnees.json") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardInput = true
            });
            // The first output line must be the customer address and the second the authentication
            // address, each in the form "name = value". A split count of 2 keeps everything after
            // the first " = " as the value. A line without the separator throws
            // IndexOutOfRangeException.
            UrlCustomerWebService = serveur.StandardOutput.ReadLine().Split(new[] { " = " }, 2, StringSplitOptions.None)[1];
            UrlAuthenticationWebService = serveur.StandardOutput.ReadLine().Split(new[] { " = " }, 2, StringSplitOptions.None)[1];
        }

        public void Arreter()
        {
            // WaitForExit makes sure the process has ended before the caller goes on, for instance
            // before a restart on the same port.
            serveur.Kill();
            serveur.WaitForExit();
        }

        /// <summary>Sets (or, with null, removes) the two appSettings keys of the host's settings.</summary>
        static void Reglages(string urlCustomerWebService, string urlAuthenticationWebService)
        {
            // Both keys are removed first because Add on an existing key appends to its value
            // instead of replacing it.
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings.Remove("UrlCustomerWebService");
            config.AppSettings.Settings.Remove("UrlAuthenticationWebService");
            if (urlCustomerWebService != null) config.AppSettings.Settings.Add("UrlCustomerWebService", urlCustomerWebService);
            if (urlAuthenticationWebService != null) config.AppSettings.Settings.Add("UrlAuthenticationWebService", urlAuthenticationWebService);
            // forceSaveAll is true, so the file is written even when nothing is reported as
            // changed.
            config.Save(ConfigurationSaveMode.Modified, true);
        }

        public void Dispose()
        {
            // The library is unloaded before the server stops. The folder it was given as
            // resources is deleted only at the end.
            FctExportees.AtHome_TermLIB();
            Arreter();
            Reglages(null, null);
            Directory.Delete(Dossier, true);
        }
    }

    /// <summary>
    /// All tests share one server, one settings file and the library's static state, so they must
    /// run one at a time.
    /// </summary>
    [CollectionDefinition("AtHome", DisableParallelization = true)]
    public class AtHomeCollection : ICollectionFixture<ServeurFixture> { }

    [Collection("AtHome")]
    public class AtHomeTests : IDisposable
    {
        /// <summary>
        /// This is the account the server's start data accepts. Tests pass another instance or
        /// secret to provoke refusals.
        /// </summary>
        const string Cle = "cle-api", Secret = "secret-api", Instance = "CLI01";
        readonly ServeurFixture f;

        public AtHomeTests(ServeurFixture f)
        {
            this.f = f;
        }

        public void Dispose()
        {
            // This runs after every test, including those that never called Init. Its result is
            // ignored.
            FctExportees.AtHome_TermLIB();
        }

        CodeErreurAtHome Init(string instance = Instance, string secret = Secret)
        {
            return FctExportees.AtHome_InitLIB(Props(f.Dossier, instance, secret));
        }

        /// <summary>
        /// The settings of AtHome_InitLIB: the stand-in's account and the folder given.
        /// </summary>
        static Entite Props(string ressources, string instance = Instance, string secret = Secret)
        {
            var props = new Entite();
            props["api_key"] = Cle;
            props["api_secret"] = secret;
            props["instance_code"] = instance;
            props["ressources"] = ressources;
            return props;
        }

        /// <summary>
        /// Gives the lowercase hex SHA-256 of the UTF-8 bytes, always 64 characters. InitLIB keeps
        /// this value in place of the secret, and the client classes take it directly.
        /// </summary>
        static string Empreinte(string s)
        {
            using (var sha = SHA256.Create())
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(s)).Select(b => b.ToString("x2")));
        }

        /// <summary>
        /// Reads a NUL-terminated byte string from unmanaged memory: it counts bytes up to the
        /// first zero, copies that many, and decodes them with Windows code page 1252 so accented
        /// labels compare correctly. The buffer must contain a zero byte.
        /// </summary>
        static string Lire(IntPtr buf)
        {
            int n = 0;
            while (Marshal.ReadByte(buf, n) != 0) n++;
            var octets = new byte[n];
            Marshal.Copy(buf, octets, 0, n);
            return Encoding.GetEncoding(1252).GetString(octets);
        }

        /// <summary>
        /// Builds the smallest patient the synchro tests use: the birth name is the same as the
        /// name, and the sex and birth date are fixed.
        /// </summary>
        static Entite Patient(string nom, string prenom)
        {
            var p = new Entite();
            p["nom"] = nom;
            p["prenom"] = prenom;
            p["nom_naissance"] = nom;
            p["sexe_id"] = "F";
            p["date_naissance"] = "19500312";
            return p;
        }

        static Entite Synchro(Entite patient)
        {
            Entite r;
            // Checks both the library-level code and the service's code 200, then returns the
            // answer holding the patient id.
            Assert.Equal(CodeErreurAtHome.SUCCES, FctExportees.AtHome_SynchroPatient(patient, out r));
            Assert.Equal(200, r.GetProp<int>("code_retour"));
            return r;
        }

        static Entite Consulter(string id)
        {
            var e = new Entite();
            e["id"] = id;
            return ConsulterPatient.Lancer(e);
        }

        static MedicamentClient Medicaments()
        {
            // A new client is made on each call, with the hashed secret as InitLIB stores it.
            // These tests need no InitLIB.
            return new MedicamentClient(Cle, Empreinte(Secret), Instance);
        }

        [Fact]
        public void InitLIBKeepsTheHashOfTheSecretAndTermLIBUnloads()
        {
            Assert.Equal(CodeErreurAtHome.SUCCES, Init());
            Assert.Equal(Empreinte(Secret), Lib.Infos.GetProp<string>("api_secret"));
            Assert.Equal(CodeErreurAtHome.SUCCES, FctExportees.AtHome_TermLIB());
            Entite r;
            // After TermLIB, exports answer ERR_DLL_NON_CHARGEE and leave the out value null.
            Assert.Equal(CodeErreurAtHome.ERR_DLL_NON_CHARGEE, FctExportees.AtHome_ObtenirUrl(out r));
            Assert.Null(r);

            var attendus = new[] { CodeErreurAtHome.ERR_API_KEY_INVALIDE, CodeErreurAtHome.ERR_API_SECRET_INVALIDE, CodeErreurAtHome.ERR_CODE_INSTANCE_INVALIDE, CodeErreurAtHome.ERR_DOSSIER_INTROUVABLE };
            var cles = new[] { "api_key", "api_secret", "instance_code", "ressources" };
            // Each pass spoils one key of an otherwise valid set: an empty string for the three
            // credentials, or a path that doesn't exist for ressources. attendus[i] holds the
            // matching code, so both arrays must keep the same order. For example, i = 3 sets
            // "/absent-<guid>" and expects ERR_DOSSIER_INTROUVABLE.
            for (int i = 0; i < cles.Length; i++)
            {
                var props = Props(f.Dossier);
                props[cles[i]] = cles[i] == "ressources" ? "/absent-" + Guid.NewGuid() : "";
                Assert.Equal(attendus[i], FctExportees.AtHome_InitLIB(props));
            }
        }

        [Fact]
        public void GetLibelleErreurCopiesTheLabelIntoTheBuffer()
        {
            IntPtr buf = Marshal.AllocHGlobal(256);
            try
            {
                // The size passed equals the allocation, so the label must fit in 256 bytes
                // including its terminating zero.
                Assert.Equal(CodeErreurAtHome.SUCCES, FctExportees.AtHome_GetLibelleErreur((short)CodeErreurAtHome.ERR_DLL_NON_CHARGEE, buf, 256));
                Assert.Equal("Cette fonction requiert un chargement de la DLL.", Lire(buf));
                // -999 is not a defined code, so the generic label is expected.
                Assert.Equal(CodeErreurAtHome.SUCCES, FctExportees.AtHome_GetLibelleErreur(-999, buf, 256));
                Assert.Equal("Erreur inconnue.", Lire(buf));
            }
            finally
            {
                Marshal.FreeHGlobal(buf);
            }
        }

        [Fact]
        public void GetVersionDLLCopiesTheVersionIntoTheBuffer()
        {
            IntPtr buf = Marshal.AllocHGlobal(64);
            try
            {
                Assert.Equal(CodeErreurAtHome.SUCCES, FctExportees.AtHome_GetVersionDLL(buf, 64));
                Assert.Equal(typeof(FctExportees).Assembly.GetName().Version.ToString(), Lire(buf));
            }
            finally
            {
                Marshal.FreeHGlobal(buf);
            }
        }

        [Fact]
        public void ObtenirCookieSignsInThroughThePortalAndAtHome()
        {
            Init();
            Entite r;
            Assert.Equal(CodeErreurAtHome.SUCCES, FctExportees.AtHome_ObtenirCookie(out r));
            Assert.True(r.GetProp<bool>("succeeded"));
            Assert.StartsWith("GarsazaCookieAuth=", r.GetProp<string>("cookie"));
            Assert.Equal("Authentification réussie\n", r.GetProp<string>("messages"));
        }

        [Fact]
        public void ObtenirUrlGivesTheAtHomeAddressAnd2003ForAnUnknownInstance()
        {
            Init();
            Entite r;
            Assert.Equal(CodeErreurAtHome.SUCCES, FctExportees.AtHome_ObtenirUrl(out r));
            Assert.Equal(200, r.GetProp<int>("code_retour"));
            Assert.Equal(f.UrlCustomerWebService.Replace("/WebServices/CustomerWebService.svc", "/athome"), r.GetProp<string>("url"));
            Assert.Equal("Succès\n", r.GetProp<string>("messages"));

            // Client is called directly with another instance code, without InitLIB. A refused
            // instance gives code 2003, no entity and a single message.
            var autre = new Client(Cle, Empreinte(Secret), Instance).ObtenirUrlAtHome("INCONNU");
            Assert.Equal(2003, autre.ReturnCode);
            Assert.Null(autre.Entity);
            Assert.Equal(new[] { "Impossible de récupérer l'url d'AtHome" }, autre.Messages);
        }

        [Fact]
        public void SynchroPatientCreatesThenUpdatesAndAnExistingPatientIsUpdated()
        {
            Init();
            string id = Synchro(Patient("Dupont", "Anne")).GetProp<string>("id");

            // Same patient without an id: the server answers 1003 with its file, which is updated.
            var encore = Patient("Dupont", "Anne");
            encore["dom_cp"] = "69001";
            encore["dom_ville"] = "Lyon";
            Assert.Equal(id, Synchro(encore).GetProp<string>("id"));
            Assert.Equal("Lyon", Consulter(id).GetProp<string>("dom_ville"));

            // With an id set, the synchro updates that file, and the same id comes back.
            var modifie = Patient("Dupont", "Anne-Marie");
            modifie["id"] = id;
            Assert.Equal(id, Synchro(modifie).GetProp<string>("id"));
            Assert.Equal("Anne-Marie", Consulter(id).GetProp<string>("prenom"));
        }

        [Fact]
        public void ConsulterPatientGivesBackTheKeysOfTheSynchro()
        {
            Init();
            var p = Patient("Leroy", "Claire");
            p["civilite_id"] = "Mme";
            p["date_deces"] = "20250101";
            p["numero_secu"] = "2500375123456";
            p["cle_numero_secu"] = "42";
            p["dom_adr1"] = "3 rue des Lilas";
            p["dom_cp"] = "75012";
            p["dom_ville"] = "Paris";
            p["dom_tel1"] = "0102030405";
            p["dom_email"] = "claire@example.org";
            p["tmp_adr1"] = "Résidence Les Pins";
            p["tmp_cp"] = "06400";
            p["tmp_ville"] = "Cannes";
            string id = Synchro(p).GetProp<string>("id");

            var lu = Consulter(id);
            Assert.Equal(200, lu.GetProp<int>("code_retour"));
            Assert.Equal(id, lu["id"].ToString());
            // ordre_naissance was never sent, yet it reads back as 1.
            Assert.Equal(1, lu.GetProp<int>("ordre_naissance"));
            // ListeProprietes lists the keys set, separated by ';'. Every key sent must come back
            // with the same string value.
            foreach (var cle in p.ListeProprietes.Split(';'))
                Assert.Equal(p.GetProp<string>(cle), lu.GetProp<string>(cle));

            // A file the platform doesn't know gives its return code alone
            Assert.Equal(1004, Consulter(Guid.NewGuid().ToString()).GetProp<int>("code_retour"));
        }

        [Fact]
        public void SynchroPatientChecksItsInput()
        {
            Init();
            Entite r;
            // An empty name is refused before any call to the server.
            Assert.Equal(CodeErreurAtHome.ERR_NOM_PATIENT_INVALIDE, FctExportees.AtHome_SynchroPatient(Patient("", "Paul"), out r));
            var idVide = Patient("Petit", "Paul");
            idVide["id"] = "";
            Assert.Equal(CodeErreurAtHome.ERR_ID_PATIENT_INVALIDE, FctExportees.AtHome_SynchroPatient(idVide, out r));
            // A refused input leaves the out value null.
            Assert.Null(r);
            // An id that is present must also parse as a GUID.
            idVide["id"] = "pas-un-guid";
            Assert.Equal(CodeErreurAtHome.ERR_ID_PATIENT_INVALIDE, FctExportees.AtHome_SynchroPatient(idVide, out r));
        }

        [Fact]
        public void MedicamentClientFindsPlansByPatientByPatientsAndByUnit()
        {
            // These medicament tests talk to the server through MedicamentClient and need no
            // InitLIB.
            var parPatient = Medicaments().RecherchePlanAdministrationParPatient("P001");
            Assert.True(parPatient.Succeeded);
            var plan = Assert.Single(parPatient.Entity);
            Assert.Equal("Paracétamol 500 mg", plan.Produit.Nom);
            Assert.Equal("101", plan.Patient.Id);
            Assert.Equal(2, plan.Prises.Length);

            // Patient P001 has one plan here, so a total of 2 means patient P002 has one as well.
            Assert.Equal(2, Medicaments().RecherchePlanAdministrationParPatients(new[] { "P001", "P002" }).Entity.Length);
            Assert.Equal(new[] { "101", "102" }, Medicaments().RecherchePlanAdministrationParUnite("U01").Entity.Select(x => x.Patient.Id).OrderBy(x => x));
        }

        [Fact]
        public void MedicamentClientFindsTheScansOfPlans()
        {
            var plans = Medicaments().RecherchePlanAdministrationParUnite("U01").Entity;
            var scans = Medicaments().RechercherScansParPlanAdministration(plans.Select(x => x.Id).ToArray());
            Assert.True(scans.Succeeded);
            var scan = Assert.Single(scans.Entity);
            // Exactly one plan of unit U01 has a Scan, and the single scan returned must point to
            // that plan.
            Assert.Equal(plans.Single(x => x.Scan != null).Id, scan.PlanAdministrationId);
            Assert.Equal(Convert.FromBase64String("iVBORw0KGgo="), scan.Image);
        }

        [Fact]
        public void RenseignerPriseRecordsTheDose()
        {
            // Patient P002 has one plan with one dose, which starts unrecorded. Recording it
            // changes the server's data for the rest of the run.
            var prise = Medicaments().RecherchePlanAdministrationParPatient("P002").Entity.Single().Prises.Single();
            Assert.Equal(EtatPrise.NonRenseignee, prise.Etat);
            prise.Etat = EtatPrise.Administree;
            prise.Commentaire = "injection faite";
            prise.DateCreation = DateTime.Now;
            prise.Donneur = new Personne { Id = "5", Nom = "Moreau", Prenom = "Lucie" };
            Assert.True(Medicaments().RenseignerPrise(prise).Succeeded);

            var relue = Medicaments().RecherchePlanAdministrationParPatient("P002").Entity.Single().Prises.Single();
            Assert.Equal(EtatPrise.Administree, relue.Etat);
            Assert.Equal("injection faite", relue.Commentaire);
            Assert.Equal("Moreau", relue.Donneur.Nom);
        }

        [Fact]
        public void AnUnknownInstanceCodeIsRefused()
        {
            // Init's result is not checked. The refusal shows on the first network call:
            // ObtenirCookie still returns SUCCES but with succeeded false and a message, while
            // SynchroPatient returns ERR_PARAMETRES_CONNEXION.
            Init("INCONNU");
            Entite r;
            Assert.Equal(CodeErreurAtHome.SUCCES, FctExportees.AtHome_ObtenirCookie(out r));
            Assert.False(r.GetProp<bool>("succeeded"));
            Assert.Equal("Impossible de récupérer l'url d'AtHome\n", r.GetProp<string>("messages"));
            Assert.Equal(CodeErreurAtHome.ERR_PARAMETRES_CONNEXION, FctExportees.AtHome_SynchroPatient(Patient("Roux", "Marc"), out r));
        }

        [Fact]
        public void AWrongSecretIsRefused()
        {
            // A wrong secret is handled the same way: ObtenirCookie reports the failure in its
            // answer, and ObtenirUrl returns ERR_PARAMETRES_CONNEXION.
            Init(Instance, "mauvais");
            Entite r;
            Assert.Equal(CodeErreurAtHome.SUCCES, FctExportees.AtHome_ObtenirCookie(out r));
            Assert.False(r.GetProp<bool>("succeeded"));
            Assert.Contains("vérifiez vos identifiants", r.GetProp<string>("messages"));
            Assert.Equal(CodeErreurAtHome.ERR_PARAMETRES_CONNEXION, FctExportees.AtHome_ObtenirUrl(out r));
        }

        [Fact]
        public void AnUnreachablePortalGivesProblemeConnexion()
        {
            Init();
            // Stopping the server makes the portal unreachable for the call below.
            f.Arreter();
            try
            {
                Entite r;
                Assert.Equal(CodeErreurAtHome.ERR_PROBLEME_CONNEXION, FctExportees.AtHome_ObtenirCookie(out r));
            }
            finally
            {
                // The server restarts on the port of the first address because the settings
                // already written, which are read once per domain, point there. Other tests depend
                // on it.
                f.Demarrer(new Uri(f.UrlCustomerWebService).Port.ToString());
            }
        }

        /// <summary>
        /// In a fresh domain, so that the trace reads its ini file from the folder given to InitLIB.
        /// </summary>
        [Fact]
        public void TraceReadsALevelByNameWritesValueArraysAndNullCommentsButNotTheCookie()
        {
            var dossier = Path.Combine(f.Dossier, "trace");
            Directory.CreateDirectory(dossier);
            // The ini line names an export and a level by name, Maximum.
            File.WriteAllText(Path.Combine(dossier, "trace_athome.ini"), "[trace]\nAtHome_ObtenirCookie Maximum\n");
            // The new domain gets the same setup information, so it resolves the same assemblies
            // and configuration file.
            var domaine = AppDomain.CreateDomain("trace", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // The folder is passed with SetData and GetData, so the callback captures no local
                // and can run in the other domain.
                domaine.SetData("dossier", dossier);
                domaine.DoCallBack(() =>
                {
                    var props = Props((string)AppDomain.CurrentDomain.GetData("dossier"));
                    Assert.Equal(CodeErreurAtHome.SUCCES, FctExportees.AtHome_InitLIB(props));
                    Entite r;
                    Assert.Equal(CodeErreurAtHome.SUCCES, FctExportees.AtHome_ObtenirCookie(out r));
                    TraceAtHome.TraceFct("AtHome_ObtenirCookie", true);
                    // An int array is written one element per line, as in "\t\t# 4".
                    TraceAtHome.TraceFctArg(true, new[] { 4, 2 });
                    // A null between comments must not stop the comments after it from being
                    // written.
                    TraceAtHome.TraceCom("avant", null, "après");

                    // The log is written to the resources folder and must never contain the cookie
                    // value.
                    var trace = File.ReadAllText(Path.Combine(props.GetProp<string>("ressources"), "trace_athome.log"));
                    Assert.DoesNotContain(r.GetProp<string>("cookie"), trace);
                    Assert.Contains("\t\t# 4", trace);
                    Assert.Contains("\t\t# 2", trace);
                    Assert.Contains("\t\t# après", trace);
                });
            }
            finally
            {
                // Unloading in finally also discards the library state loaded in that domain, even
                // when an assertion fails.
                AppDomain.Unload(domaine);
            }
        }

        /// <summary>
        /// In a fresh domain, so that the export is the first use of the library's trace.
        /// </summary>
        [Fact]
        public void AnExportBeforeInitLIBGivesDllNonChargee()
        {
            // InitLIB has never run in this domain, so both exports below must answer
            // ERR_DLL_NON_CHARGEE.
            var domaine = AppDomain.CreateDomain("avant-init", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domaine.DoCallBack(() =>
                {
                    Entite r;
                    Assert.Equal(CodeErreurAtHome.ERR_DLL_NON_CHARGEE, FctExportees.AtHome_SynchroPatient(Patient("Roux", "Marc"), out r));
                    Assert.Equal(CodeErreurAtHome.ERR_DLL_NON_CHARGEE, FctExportees.AtHome_ObtenirCookie(out r));
                });
            }
            finally
            {
                AppDomain.Unload(domaine);
            }
        }
    }
}
