/*
 * Checks how the library reads answers and settings that the shared record tests cannot produce.
 * Reponse builds a patient-service answer in memory. Lire invokes a transaction's private static
 * TraitementReponse on it by reflection, and any out argument is returned through the arguments
 * array. A separate AppDomain checks that the trace levels from a settings file are read.
 * CarteTests rewrites a data object on the softhsm token through pkcs11-tool, then opens a session
 * on it, and restores the object afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using LibDMP.DLL;
using LibDMP.GestionDossierPatientPartageService;
using LibDMP.Requetes;
using LibDMP.Tools;
using LibDMP.Trace_Exception;
using Xunit;

namespace LibDMP.Tests
{
    /// <summary>
    /// What the DMP stand-in does not send: the patient record service's answer read by the
    /// transactions' own reading code, and the trace settings.
    /// </summary>
    public class ReponsesTests
    {
        /// <summary>
        /// A record found: its patient holds only a given name, a usual name part with no text, a
        /// family name part with no qualifier and a birth name
        /// </summary>
        private static PRPA_IN201308UV02 Reponse(PRPA_MT201303UV02PersonalRelationship Representant)
        {
            // The name parts are ordered to test the reader's edge cases: a given name, a family
            // part qualified SP with no text, an unqualified family part with text, and a
            // BR-qualified part. The asserts expect only the given name and the BR part as the
            // birth name, and no usual name.
            PRPA_MT201303UV02Person Personne = new PRPA_MT201303UV02Person
            {
                name = new[] { new PN { Items = new ENXP[]
                {
                    new engiven { Text = new[] { "ALICE" } },
                    new enfamily { qualifier = new[] { EntityNamePartQualifier.SP } },
                    new enfamily { Text = new[] { "DURAND" } },
                    new enfamily { qualifier = new[] { EntityNamePartQualifier.BR }, Text = new[] { "MARTIN" } }
                } } },
                administrativeGenderCode = new CE { code = "F" },
                birthTime = new TS { value = "19800115" },
                personalRelationship = Representant == null ? null : new[] { Representant }
            };
            // The identifier, "active" status and person are the minimum the readers need in order
            // to treat the answer as a found record.
            PRPA_MT201303UV02Patient Patient = new PRPA_MT201303UV02Patient
            {
                id = new[] { new II { root = "1.2.250.1.213.1.4.2", extension = "12345" } },
                statusCode = new CS { code = "active" },
                Item = Personne
            };
            // An AA acknowledgement and the "OK" query response code wrap the single subject. TD02
            // reports that code as "response_code".
            return new PRPA_IN201308UV02
            {
                acknowledgement = new[] { new MCCI_MT000300UV01Acknowledgement { typeCode = AcknowledgementType.AA } },
                controlActProcess = new PRPA_IN201308UV02MFMI_MT700711UV01ControlActProcess
                {
                    queryAck = new MFMI_MT700711UV01QueryAck { queryResponseCode = new CS { code = "OK" } },
                    subject = new[] { new PRPA_IN201308UV02MFMI_MT700711UV01Subject1 { registrationEvent = new PRPA_IN201308UV02MFMI_MT700711UV01RegistrationEvent
                    {
                        subject1 = new PRPA_IN201308UV02MFMI_MT700711UV01Subject2 { patient = Patient }
                    } } }
                }
            };
        }

        /// <summary>
        /// The answer read as the transaction reads it
        /// </summary>
        private static Entite Lire(Type Transaction, object[] Arguments)
        {
            // MethodInfo.Invoke writes out and ref parameters back into the arguments array. This
            // is how the caller reads the representative from Arguments[1] after the call.
            return (Entite)Transaction.GetMethod("TraitementReponse", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, Arguments);
        }

        [Fact]
        public void LireDonneesPatientReadsARecordWithNoAddressBirthPlaceOppositionsNorRepresentativeContact()
        {
            // The representative has a given name and only an SP family part with no text. Because
            // of this the entity read back has no "nom".
            PRPA_MT201303UV02PersonalRelationship Representant = new PRPA_MT201303UV02PersonalRelationship
            {
                code = new CE { code = "MTH" },
                Item = new COCT_MT030007UVPerson { name = new[] { new EN { Items = new ENXP[]
                {
                    new engiven { Text = new[] { "MARIE" } },
                    new enfamily { qualifier = new[] { EntityNamePartQualifier.SP } }
                } } } }
            };
            // The second slot starts as null and is filled by TraitementReponse through its out
            // parameter.
            object[] Arguments = { Reponse(Representant), null };
            Entite Info = Lire(typeof(TD13a_LireDonneesPatient), Arguments);
            Assert.Equal("ALICE", Info.GetProp<string>("prenom"));
            Assert.Equal("MARTIN", Info.GetProp<string>("nom_naissance"));
            Assert.False(Info.Contient("nom_usuel"));
            // The answer holds no address, birth place or opposition, so these keys must be absent
            // rather than present and empty.
            Assert.False(Info.Contient("commune"));
            Assert.False(Info.Contient("opposition_bris_de_glace"));
            Entite Lu = (Entite)Arguments[1];
            Assert.Equal("MTH", Lu.GetProp<string>("qualite"));
            Assert.Equal("MARIE", Lu.GetProp<string>("prenom"));
            Assert.False(Lu.Contient("nom"));
        }

        [Fact]
        public void TesterExistenceDMPReadsARecordWhoseFamilyNamePartsLackTextOrQualifier()
        {
            Entite Info = Lire(typeof(TD02_TesterExistenceDMP), new object[] { Reponse(null) });
            Assert.Equal("OK", Info.GetProp<string>("response_code"));
            Assert.Equal("ALICE", Info.GetProp<string>("prenom"));
            Assert.Equal("MARTIN", Info.GetProp<string>("nom_naissance"));
            Assert.False(Info.Contient("nom_usuel"));
        }

        [Fact]
        public void TraceLevelsOfTheSettingsFileAreReadWhateverTheirCase()
        {
            // A GUID-named temporary folder keeps parallel runs apart. It is removed in the
            // finally block whatever the outcome.
            string Dossier = Path.Combine(Path.GetTempPath(), "libdmp-trace-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Dossier, "nomenclature"));
            // The settings file holds a "[trace]" section whose line gives DMP_InitLIB the level
            // MAXIMUM.
            File.WriteAllText(Path.Combine(Dossier, TraceDMP.FICHIER_CONFIG), "[trace]\nDMP_InitLIB MAXIMUM\n");
            try
            {
                // A domain of its own, whose tracing is set up once the library is loaded
                AppDomain Domaine = AppDomain.CreateDomain("trace", null, AppDomain.CurrentDomain.SetupInformation);
                Domaine.SetData("ressources", Dossier);
                // DoCallBack runs the static NiveauDeTrace inside the new domain. Values cross the
                // domain boundary only through SetData and GetData.
                Domaine.DoCallBack(NiveauDeTrace);
                Assert.Equal("MAXIMUM", Domaine.GetData("niveau"));
            }
            finally
            {
                Directory.Delete(Dossier, true);
            }
        }

        private static void NiveauDeTrace()
        {
            AppDomain D = AppDomain.CurrentDomain;
            FctExportees.DMP_InitLIB(FctExporteesTests.Options((string)D.GetData("ressources")));
            // The level is stored as a string, a serializable type, so the calling domain can read
            // it back through GetData.
            D.SetData("niveau", TraceDMP.GetTraceLevel("DMP_InitLIB").ToString());
            // DMP_TermLIB runs after the level is read, because the level has to be taken while
            // the library is still initialised.
            FctExportees.DMP_TermLIB();
        }
    }

    /// <summary>
    /// The professional's card and the VIHF token of his session
    /// </summary>
    [Collection("DMP")]
    public class CarteTests
    {
        private readonly SessionDMP m_Session;

        public CarteTests(SessionDMP Session)
        {
            // The SessionDMP fixture is shared across the "DMP" collection, so a session opened
            // here is the same one the other collection tests use.
            m_Session = Session;
        }

        /// <summary>
        /// Writes the card's CPS_INFO_PS object anew (as stubs/ecps/setup.sh does) with its fields
        /// and, when Vide, a field of length 0 before the name
        /// </summary>
        private static void EcrireInfosPS(bool Vide)
        {
            // Code page 28591 maps each character below 256 to the single byte of the same value,
            // so the escape sequences become exactly those bytes. When Vide is set, one extra
            // field is inserted with a length byte of 0.
            byte[] Champs = Encoding.GetEncoding(28591).GetBytes("\x80\x01\x00\x81\x0C" + SessionDMP.NIR + "\x82\x01\x0A" + (Vide ? "\x83\x00" : "") + "\x84\x0CMEDECIN-TEST\x85\x04SM26");
            string Fichier = Path.GetFullPath("CPS_INFO_PS");
            // The object is a header of two bytes followed by the fields: a fixed tag byte, then
            // the fields' total length cast to one byte.
            File.WriteAllBytes(Fichier, new byte[] { 237, (byte)Champs.Length }.Concat(Champs).ToArray());
            // The PKCS#11 module path comes from ECPS_SOFTHSM2_LIB when it is set, otherwise from
            // the default softhsm library path. The token is named after SessionDMP.NIR and
            // unlocked with SessionDMP.CodePorteur.
            string Carte = "--module " + (Environment.GetEnvironmentVariable("ECPS_SOFTHSM2_LIB") ?? "/usr/lib/softhsm/libsofthsm2.so") + " --token-label \"CPS " + SessionDMP.NIR + "\" --login --pin " + SessionDMP.CodePorteur + " --type data --label CPS_INFO_PS";
            // The old object is deleted before the new one is written, so the token ends up
            // holding a single CPS_INFO_PS object.
            foreach (string Arguments in new[] { Carte + " --delete-object", Carte + " --application-label CPS_INFO_PS --write-object " + Fichier })
            {
                Process P = Process.Start(new ProcessStartInfo("pkcs11-tool", Arguments) { UseShellExecute = false, RedirectStandardOutput = true });
                // Standard output is drained before WaitForExit. Otherwise a full redirected pipe
                // could block the child, and the wait would never return.
                P.StandardOutput.ReadToEnd();
                P.WaitForExit();
                Assert.Equal(0, P.ExitCode);
            }
        }

        [Fact]
        public void AFieldOfLengthZeroOnTheCardLeavesTheNextFieldRead()
        {
            EcrireInfosPS(true);
            try
            {
                Entite Infos;
                // The session must still succeed, and the fields after the zero-length one must
                // decode to the expected name and specialty.
                Assert.Equal(CodeErreurDMP.SUCCES, m_Session.OuvrirSession(SessionDMP.CodePorteur, out Infos));
                Assert.Equal("MEDECIN-TEST", Infos.GetProp<string>("nom", null));
                Assert.Equal("SM26", Infos.GetProp<string>("specialite"));
            }
            finally
            {
                // The normal object is written back in finally, so later tests using the shared
                // session read the card unchanged.
                EcrireInfosPS(false);
            }
        }

        [Fact]
        public void TheTokensIssuerNamesTheGivenNameGN()
        {
            VIHF.VIHF Jeton = VIHF.VIHF.CreerJeton(Dmp.Patient("JULES"));
            // The issuer of the VIHF token must contain a "GN=" component holding the
            // professional's given name.
            Assert.Contains("GN=JEAN", Jeton.Issuer);
        }
    }
}
