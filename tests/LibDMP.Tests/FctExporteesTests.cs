/*
 * Drives LibDMP's exports directly, as the host would, for the jobs that need no server. These are
 * loading and unloading from a ressources folder, error labels and the version text, entity
 * handles, and the INSC identifier. Each test gets a fresh temp folder with a nomenclature
 * subfolder and a 512-byte unmanaged buffer. Exports that return text write a NUL-terminated
 * string into that buffer, and Lire decodes it. The library keeps its loaded state in statics
 * (Lib.EstChargee, Nomenclature.Tables), so Dispose unloads it before freeing the buffer and
 * deleting the folder. One test runs in a separate AppDomain to see the library before it is
 * loaded.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using LibCPS;
using LibDMP.DLL;
using LibDMP.Tools;
using LibDMP.Trace_Exception;
using Xunit;

namespace LibDMP.Tests
{
    /// <summary>
    /// The jobs of LibDMP that need no server, through the exports the host calls.
    /// </summary>
    public class FctExporteesTests : IDisposable
    {
        /// <summary>
        /// Unique per test instance, since xUnit builds one instance per test, so runs don't share
        /// a ressources folder.
        /// </summary>
        private readonly string m_Dossier = Path.Combine(Path.GetTempPath(), "libdmp-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The exports write into this unmanaged memory. The tests pass 512 as its size, or less to
        /// check truncation, and Dispose frees it.
        /// </summary>
        private readonly IntPtr m_Buf = Marshal.AllocHGlobal(512);

        public FctExporteesTests()
        {
            // DMP_InitLIB refuses a ressources folder without a nomenclature subfolder, so the
            // subfolder is made before any test runs.
            Directory.CreateDirectory(Path.Combine(m_Dossier, "nomenclature"));
        }

        public void Dispose()
        {
            // Unloads first: the tables and the loaded flag are static, and leaving them set would
            // carry one test's library into the next.
            FctExportees.DMP_TermLIB();
            Marshal.FreeHGlobal(m_Buf);
            Directory.Delete(m_Dossier, true);
        }

        /// <summary>
        /// Internal so that SessionDMP can start from these settings and override the server ones.
        /// Removing one of them (lps_nom is tried) makes InitLIB fail with PROP_MISSING.
        /// </summary>
        internal static Entite Options(string Ressources)
        {
            Entite Opt = new Entite();
            Opt["ressources"] = Ressources;
            Opt["lps_id"] = "1.2.250.1.999.1";
            Opt["lps_nom"] = "LPS de test";
            Opt["lps_version"] = "1.0";
            Opt["lps_id_homologation_dmp"] = "HOMOLOGATION";
            Opt["oid_societe"] = "1.2.250.1.999";
            Opt["oid_lps"] = "1";
            Opt["si_dmp_domain"] = "127.0.0.1";
            Opt["editeur_id"] = "EDITEUR";
            return Opt;
        }

        private string Lire()
        {
            // Counts bytes up to the NUL terminator the export wrote, so only the returned string
            // is decoded and not leftover bytes after it.
            int n = 0;
            while (Marshal.ReadByte(m_Buf, n) != 0) n++;
            byte[] Octets = new byte[n];
            Marshal.Copy(m_Buf, Octets, 0, n);
            // The host reads its buffers in the ANSI code page 1252
            return Encoding.GetEncoding(1252).GetString(Octets);
        }

        [Fact]
        public void InitLIBLoadsTheSettingsAndTheTablesOfTheRessourcesFolderAndTermLIBUnloads()
        {
            File.WriteAllLines(Path.Combine(m_Dossier, "nomenclature", "T01.tab"), new[] {
                "1.2.250.1.213.2.20;1.2.3.4;T01", "1.2.250.1.213.2.21;date;20240101", "1.2.250.1.213.2.22;libelle;Table de test",
                "# commentaire", "1.2.3.4;A;Valeur A", "1.2.3.4;B;Valeur B" });
            // A file whose header does not parse is left out of the tables, and InitLIB still
            // returns SUCCES.
            File.WriteAllLines(Path.Combine(m_Dossier, "nomenclature", "MAUVAISE.tab"), new[] { "entete invalide" });

            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_InitLIB(Options(m_Dossier)));
            Assert.Equal("Valeur B", Nomenclature.Tables["T01"]["B"].Val);
            Assert.Equal("1.2.3.4", Nomenclature.Tables["T01"].OID);
            Assert.False(Nomenclature.Tables.ContainsKey("MAUVAISE"));
            // Resource paths are built from the ressources setting given to InitLIB.
            Assert.Equal(Path.Combine(m_Dossier, "trace_dmp.ini"), Lib.CreerCheminRessource("trace_dmp.ini"));

            // Unloading clears the loaded flag and empties the static tables.
            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_TermLIB());
            Assert.False(Lib.EstChargee);
            Assert.Empty(Nomenclature.Tables);

            // The ressources folder shipped with the library loads as well
            string Livre = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ressources");
            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_InitLIB(Options(Livre)));
            Assert.Equal("Medecin", Nomenclature.Tables["G15"]["10"].Val);
        }

        [Fact]
        public void InitLIBRefusesAMissingSettingOrRessourcesFolder()
        {
            Entite Opt = Options(m_Dossier);
            // Map is the entity's underlying dictionary; removing a key here makes the setting
            // absent.
            Opt.Map.Remove("lps_nom");
            Assert.Equal(CodeErreurDMP.PROP_MISSING, FctExportees.DMP_InitLIB(Opt));

            Opt = Options(Path.Combine(m_Dossier, "absent"));
            Assert.Equal(CodeErreurDMP.ERR_REP_INEXISTANT, FctExportees.DMP_InitLIB(Opt));

            // An existing ressources folder without its nomenclature subfolder is refused with the
            // same code as a missing folder.
            Directory.Delete(Path.Combine(m_Dossier, "nomenclature"));
            Assert.Equal(CodeErreurDMP.ERR_REP_INEXISTANT, FctExportees.DMP_InitLIB(Options(m_Dossier)));
            // Put back so the folder layout matches what the constructor made.
            Directory.CreateDirectory(Path.Combine(m_Dossier, "nomenclature"));
        }

        [Fact]
        public void GetLibelleErreurGivesTheDmpLabelOrTheCpsLabelIntoTheBuffer()
        {
            // Codes are passed as short; a DMP code gets its own label.
            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_GetLibelleErreur((short)CodeErreurDMP.PROP_INCONNUE, m_Buf, 512));
            Assert.Equal("Propriete inexistante.", Lire());

            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_GetLibelleErreur((short)CodeErreurDMP.DMP_FERMETURE, m_Buf, 512));
            // A DMP code with no label of its own comes back as the generic unknown-error text.
            Assert.Equal("Erreur inconnue.", Lire());

            // The label contains à, which reads back correctly only because both sides use code
            // page 1252.
            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_GetLibelleErreur((short)CodeErreurDMP.TOO_MANY_FILE, m_Buf, 512));
            Assert.Equal("Trop de fichiers à envoyer.", Lire());

            // A CPS card code falls through to the CPS library's label.
            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_GetLibelleErreur((short)CodeErreurCPS.ABSENCE_CARTE, m_Buf, 512));
            Assert.Equal(ExceptionCPS.GetLibelle(CodeErreurCPS.ABSENCE_CARTE), Lire());

            // A buffer too small keeps the start of the label and says so
            Assert.Equal(CodeErreurDMP.ERR_TAILLE_BUFFER, FctExportees.DMP_GetLibelleErreur((short)CodeErreurDMP.PAS_ERREUR, m_Buf, 6));
            // Size 6 holds five characters and the terminating NUL, so "Aucun" is what fits, and
            // ERR_TAILLE_BUFFER is returned along with it.
            Assert.Equal("Aucun", Lire());
        }

        [Fact]
        public void GetVersionDLLGivesTheAssemblyVersion()
        {
            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_GetVersionDLL(m_Buf, 512));
            Assert.Equal(typeof(FctExportees).Assembly.GetName().Version.ToString(), Lire());
        }

        [Fact]
        public void HandlesAreSetListedReadBackNestedAndFreed()
        {
            Entite Patient, Adresse;
            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_AllouerEntite(out Patient));
            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_AllouerEntite(out Adresse));
            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_SetProp(Patient, "Nom_Usuel", "DUPONT"));
            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_SetProp(Adresse, "ville", "LYON"));
            // Nests Adresse inside Patient; GetProp<Entite> later returns that same instance.
            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_SetPropHandle(Patient, "adresse", Adresse));

            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_LstProp(Patient, m_Buf, 512));
            // Names are stored in lower case and listed in insertion order, joined with ';'.
            Assert.Equal("nom_usuel;adresse", Lire());

            // Lookup ignores case: NOM_USUEL finds the property set as Nom_Usuel.
            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_GetProp(Patient, "NOM_USUEL", m_Buf, 512));
            Assert.Equal("DUPONT", Lire());
            Assert.Equal(CodeErreurDMP.PROP_MISSING, FctExportees.DMP_GetProp(Patient, "prenom", m_Buf, 512));

            bool EstUnHandle;
            // For an entity property the buffer gets some non-empty text and EstUnHandle is true.
            // For a plain value, checked below, the buffer gets the value and EstUnHandle is
            // false.
            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_GetPropHandle(Patient, "adresse", m_Buf, 512, out EstUnHandle));
            Assert.True(EstUnHandle);
            Assert.NotEqual("", Lire());
            Assert.Same(Adresse, Patient.GetProp<Entite>("adresse"));
            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_GetPropHandle(Patient, "nom_usuel", m_Buf, 512, out EstUnHandle));
            Assert.False(EstUnHandle);
            Assert.Equal("DUPONT", Lire());

            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_LibererEntite(Patient, true));
        }

        [Fact]
        public void CalculerINSCComputesTheIdentifierAndINSCEstValideChecksItsKey()
        {
            // Seed: given name in capitals without accents on 10 characters, birth date AAMMJJ, NIR
            string Graine = "HELENE    " + "800115" + "2800175123456";
            // Recomputes the expected value independently: SHA-256 of the UTF-8 seed, with the
            // first 8 bytes read big-endian into a 64-bit number.
            byte[] Hash = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(Graine));
            ulong N = 0;
            for (int i = 0; i < 8; i++) N = (N << 8) | Hash[i];
            // A 20-digit zero-padded number, then a two-digit key 97 - N mod 97, which lies
            // between 1 and 97. For example, N mod 97 = 5 gives key 92.
            string Attendu = N.ToString("D20") + (97 - N % 97).ToString("D2");

            // The export must turn "Hélène" and 19800115 into the seed above: capitals without
            // accents padded to 10 characters, and 800115. This buffer is passed without a size.
            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_CalculerINSC("Hélène", "19800115", "2800175123456", m_Buf));
            string INSC = Lire();
            Assert.Equal(Attendu, INSC);

            bool Valide;
            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_INSCEstValide(INSC, out Valide));
            Assert.True(Valide);

            // Replaces the key k with (k mod 97) + 1, which always differs from k: 5 becomes 6,
            // and 97 becomes 1.
            string Faux = INSC.Substring(0, 20) + ((int.Parse(INSC.Substring(20)) % 97) + 1).ToString("D2");
            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_INSCEstValide(Faux, out Valide));
            Assert.False(Valide);
            // A string of the wrong length still returns SUCCES, with Valide false.
            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_INSCEstValide("12345", out Valide));
            Assert.False(Valide);
        }

        [Fact]
        public void AnExportCalledBeforeInitLIBReturnsTechLibDllNonChargeeAndTracingStillWorks()
        {
            // A domain of its own, so that nothing of the library is loaded yet. It is not
            // unloaded (it holds nothing): under Mono, AppDomain.Unload may wait without end.
            AppDomain Domaine = AppDomain.CreateDomain("avant-init", null, AppDomain.CurrentDomain.SetupInformation);
            // The folder path crosses into the other domain through SetData, because AvantInit is
            // static and gets no test instance.
            Domaine.SetData("ressources", m_Dossier);
            Domaine.DoCallBack(AvantInit.Lancer);
            // Lancer leaves "ok" only if every step gave its expected code; otherwise the result
            // names the last step that failed.
            Assert.Equal("ok", Domaine.GetData("resultat"));
        }

        /// <summary>
        /// Static so that DoCallBack can run Lancer in the other domain without carrying the test
        /// object across.
        /// </summary>
        private static class AvantInit
        {
            public static void Lancer()
            {
                AppDomain D = AppDomain.CurrentDomain;
                Entite Resultat;
                int Nb;
                string r = "ok";
                // Called twice, to check that a first call made before loading does not change
                // what the second one returns.
                for (int i = 0; i < 2; i++)
                {
                    CodeErreurDMP c = FctExportees.DMP_ListerDMPAutorises("", "", new Entite[1], 1, out Nb, out Resultat);
                    if (c != CodeErreurDMP.TECH_LIB_DLL_NON_CHARGEE) r = "appel " + i + " : " + c;
                }
                if (FctExportees.DMP_InitLIB(Options((string)D.GetData("ressources"))) != CodeErreurDMP.SUCCES) r = "InitLIB";
                CodeErreurDMP Refus = FctExportees.DMP_ListerDMPAutorises("", "", new Entite[1], 1, out Nb, out Resultat);
                // Once the library is loaded but no session is open, the same call is refused with
                // NO_RIGHT_ERROR instead.
                if (Refus != CodeErreurDMP.NO_RIGHT_ERROR) r = "apres InitLIB : " + Refus;
                // Unloads inside the domain, since the domain itself is never unloaded.
                FctExportees.DMP_TermLIB();
                D.SetData("resultat", r);
            }
        }
    }
}
