using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using LibDMP.DLL;
using LibDMP.Tools;
using LibDMP.Trace_Exception;
using Xunit;

namespace LibDMP.Tests
{
    /// <summary>
    /// What the DMP transactions need, set up once for the tests of the "DMP" collection: the
    /// e-CPS card stand-in (stubs/ecps/setup.sh: softhsm2 token and the certificates in the store
    /// of the test run's HOME), the DMP stand-in (stubs/DMPServer) on a free port of 127.0.0.1,
    /// the library loaded with the shipped ressources folder and the professional's session open.
    /// The transactions write their files into a temporary folder made the current one.
    /// Needs LD_LIBRARY_PATH holding stubs/ecps (run-tests.sh sets it) and stdin at end of file.
    /// </summary>
    public class SessionDMP : IDisposable
    {
        public const string NIR = "899700012345";
        public const string CodePorteur = "1234";

        public readonly string Racine;
        public readonly string Dossier = Path.Combine(Path.GetTempPath(), "libdmp-session-" + Guid.NewGuid().ToString("N"));
        public readonly int Port;
        public Entite InfosCPS;

        private readonly Process m_Serveur;
        private readonly string m_DossierCourant = Directory.GetCurrentDirectory();
        private readonly CultureInfo m_Culture = CultureInfo.DefaultThreadCurrentCulture;

        public SessionDMP()
        {
            Racine = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(Racine, "BackEnd.sln"))) Racine = Path.GetDirectoryName(Racine.TrimEnd('/'));
            Directory.CreateDirectory(Path.Combine(Dossier, "fichiers"));

            // The card: a softhsm2 token and the certificates in this HOME's CurrentUser\My store
            Process Carte = Lancer("bash", Path.Combine(Racine, "stubs/ecps/setup.sh") + " " + Path.Combine(Dossier, "carte") + " " + CodePorteur + " " + NIR, false);
            string Erreurs = Carte.StandardError.ReadToEnd();
            Carte.WaitForExit();
            if (Carte.ExitCode != 0) throw new InvalidOperationException("setup.sh: " + Erreurs);
            Environment.SetEnvironmentVariable("SOFTHSM2_CONF", Path.Combine(Dossier, "carte", "softhsm2.conf"));

            // The DMP stand-in on a free port
            TcpListener Libre = new TcpListener(IPAddress.Loopback, 0);
            Libre.Start();
            Port = ((IPEndPoint)Libre.LocalEndpoint).Port;
            Libre.Stop();
            m_Serveur = Lancer("mono", Path.Combine(Racine, "stubs/DMPServer/bin/Debug/net48/DMPServer.exe") + " " + Port, true);
            string Ligne;
            while ((Ligne = m_Serveur.StandardOutput.ReadLine()) != null && Ligne != "DMPServer listening on " + Port) ;
            if (Ligne == null) throw new InvalidOperationException("DMPServer did not start (see its messages above)");

            // The document language is read from the culture, French on the host
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("fr-FR");
            Directory.SetCurrentDirectory(Path.Combine(Dossier, "fichiers"));
            Assert.Equal(CodeErreurDMP.SUCCES, FctExportees.DMP_InitLIB(Options()));
            Assert.Equal(CodeErreurDMP.SUCCES, OuvrirSession(CodePorteur, out InfosCPS));
        }

        /// <summary>
        /// The settings of a run: the shipped ressources, the DMP stand-in, the time server here
        /// </summary>
        public Entite Options()
        {
            Entite Opt = FctExporteesTests.Options(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ressources"));
            Opt["si_dmp_domain"] = "http://127.0.0.1:" + Port;
            Opt["serveur_ntp"] = "127.0.0.1";
            return Opt;
        }

        public CodeErreurDMP OuvrirSession(string Code, out Entite Infos)
        {
            Entite InfosAS = new Entite();
            InfosAS["nir"] = NIR;
            InfosAS["code_porteur"] = Code;
            InfosAS["presence_carte"] = "true";
            Entite InfosSit = new Entite();
            InfosSit["num_sit"] = "1";
            return FctExportees.DMP_OuvrirSessionAS(InfosAS, InfosSit, out Infos);
        }

        /// <summary>
        /// Starts a program whose standard output (Sortie) or error is read; the other goes to the
        /// test run's output
        /// </summary>
        private static Process Lancer(string Programme, string Arguments, bool Sortie)
        {
            ProcessStartInfo Info = new ProcessStartInfo(Programme, Arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = Sortie,
                RedirectStandardError = !Sortie
            };
            return Process.Start(Info);
        }

        public void Dispose()
        {
            FctExportees.DMP_TermLIB();
            Directory.SetCurrentDirectory(m_DossierCourant);
            CultureInfo.DefaultThreadCurrentCulture = m_Culture;
            try
            {
                m_Serveur.StandardInput.Close();
                if (!m_Serveur.WaitForExit(5000)) m_Serveur.Kill();
            }
            catch (InvalidOperationException) { }
            Directory.Delete(Dossier, true);
        }
    }

    [CollectionDefinition("DMP")]
    public class CollectionDMP : ICollectionFixture<SessionDMP> { }
}
