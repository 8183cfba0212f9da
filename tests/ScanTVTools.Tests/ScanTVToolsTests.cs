/*
 * Tests of the registry, temp-folder and preference helpers, all run against process-wide state:
 * registry hives, static fields of BDR and UserPreferences, and the current directory. One
 * IsolatedHome is created per collection before any test in it runs, so MONO_REGISTRY_PATH points
 * at its folder before the registry is first read. Parallel runs are disabled because every test
 * overwrites the same registry keys and statics. Each test writes the registry values it needs and
 * then constructs a BDR, which loads them into the static fields the other helpers read.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using ScanTV.Tools;
using Xunit;

namespace ScanTVTools.Tests
{
    /// <summary>
    /// Mono keeps the registry in files: the fixture points MONO_REGISTRY_PATH (HKLM) at a
    /// temporary folder before anything reads it; HKCU and the user settings live under the HOME
    /// of its own that run-tests.sh gives the test run.
    /// </summary>
    public class IsolatedHome : IDisposable
    {
        /// <summary>
        /// A unique name per run keeps the registry files and install folders apart from other
        /// runs.
        /// </summary>
        public readonly string Dossier = Path.Combine(Path.GetTempPath(), "scantv-" + Guid.NewGuid().ToString("N"));

        public IsolatedHome()
        {
            Directory.CreateDirectory(Dossier);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Dossier, "registry"));
        }

        public void Dispose()
        {
            Directory.Delete(Dossier, true);
        }
    }

    /// <summary>
    /// Disabling parallel runs keeps one test's registry writes and static fields from being seen
    /// by another test while it runs.
    /// </summary>
    [CollectionDefinition("ScanTV", DisableParallelization = true)]
    public class ScanTVCollection : ICollectionFixture<IsolatedHome> { }

    [Collection("ScanTV")]
    public class ScanTVToolsTests
    {
        /// <summary>
        /// HKLM key whose "Path" value holds the install folder.
        /// </summary>
        const string CleInstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\App.exe";
        readonly IsolatedHome home;

        public ScanTVToolsTests(IsolatedHome home)
        {
            this.home = home;
        }

        static void Ecrire(RegistryKey racine, string cle, string nom, string valeur)
        {
            // CreateSubKey opens the key or creates it, so calling this again overwrites the
            // value; the key is closed when disposed.
            using (var k = racine.CreateSubKey(cle)) k.SetValue(nom, valeur);
        }

        [Fact]
        public void BDRReadsInstallFolderAndDeviceAndSavesTheDevice()
        {
            string install = Path.Combine(home.Dossier, "App");
            Ecrire(Registry.LocalMachine, CleInstall, "Path", install);
            Ecrire(Registry.CurrentUser, @"SOFTWARE\EVROVIK", "telescan_device", "scanner-1");

            // Constructing a BDR fills the static m_cheminTV and m_device from the two values
            // written above.
            var bdr = new BDR();
            Assert.Equal(install, BDR.m_cheminTV);
            Assert.Equal("scanner-1", BDR.m_device);
            // With no argument the file name is scan.txt, joined to the install folder with "/".
            Assert.Equal(install + "/scan.txt", bdr.getCheminFichierINI());
            Assert.Equal(install + "/autre.ini", bdr.getCheminFichierINI("autre.ini"));

            bdr.saveDevice("scanner-2");
            // A new instance reads back the device that saveDevice stored.
            Assert.Equal("scanner-2", new BDR().getDevice());
        }

        [Fact]
        public void BDRGivesNullForAnEmptyOrMissingValue()
        {
            // Empty strings, not missing values, are written here; both must come back as null.
            Ecrire(Registry.LocalMachine, CleInstall, "Path", "");
            Ecrire(Registry.CurrentUser, @"SOFTWARE\EVROVIK", "telescan_device", "");
            var bdr = new BDR();
            Assert.Null(BDR.m_cheminTV);
            Assert.Null(BDR.m_device);
            // No install folder means no INI path either.
            Assert.Null(bdr.getCheminFichierINI());

            // Removing the key covers the missing-value case.
            Registry.LocalMachine.DeleteSubKeyTree(CleInstall);
            Assert.Null(bdr.getCheminTV());
        }

        [Fact]
        public void TempFilesUsesTheInstallFolderAndDeletesOnlyThisProcessFiles()
        {
            string install = Path.Combine(home.Dossier, "Install");
            Ecrire(Registry.LocalMachine, CleInstall, "Path", install);
            // Constructed so the install path is loaded before createTempDirectory runs.
            new BDR();

            string dossier = TempFiles.createTempDirectory();
            // Backslashes are replaced so the comparison holds however Path.Combine separated the
            // parts.
            Assert.Equal((install + "/outils/temp").Replace("\\", "/"), dossier);
            Assert.True(Directory.Exists(dossier));

            // Files named page_<pid>_n belong to this process; the other name stands for a file
            // from another process and must survive.
            string pid = Process.GetCurrentProcess().Id.ToString();
            string mien = Path.Combine(dossier, "page_" + pid + "_1.png");
            string autre = Path.Combine(dossier, "page_autre_1.png");
            File.WriteAllText(mien, "x");
            File.WriteAllText(autre, "x");

            // Disposing a TempFiles is what clears this process's files.
            using (new TempFiles()) { }
            Assert.False(File.Exists(mien));
            Assert.True(File.Exists(autre));
        }

        [Fact]
        public void TempFilesFallsBackToTheCurrentFolderWithoutInstallFolder()
        {
            Ecrire(Registry.LocalMachine, CleInstall, "Path", "");
            new BDR();
            // The current directory is shared by the whole process, so it is restored in finally
            // even when an assertion fails.
            string avant = Directory.GetCurrentDirectory();
            try
            {
                Directory.SetCurrentDirectory(home.Dossier);
                // With an empty install path, the temp folder is the current directory plus
                // "/temp".
                Assert.Equal((Directory.GetCurrentDirectory() + "/temp").Replace("\\", "/"), TempFiles.createTempDirectory());
                Assert.True(Directory.Exists(Path.Combine(home.Dossier, "temp")));
            }
            finally
            {
                Directory.SetCurrentDirectory(avant);
            }
        }

        [Fact]
        public void UserPreferencesPersistAndReadBack()
        {
            UserPreferences.SaveDeviceId("scanner-3");
            UserPreferences.SaveCouleur(2);
            UserPreferences.SaveDPI(300);
            Assert.Equal("scanner-3", UserPreferences.m_Device);
            Assert.Equal(2, UserPreferences.m_Couleur);
            Assert.Equal(300, UserPreferences.m_DPI);

            // Clearing the in-memory values and calling Refresh shows that the values come from
            // the stored settings rather than from the fields.
            UserPreferences.m_Device = null;
            UserPreferences.m_DPI = 0;
            UserPreferences.Refresh();
            Assert.Equal("scanner-3", UserPreferences.m_Device);
            Assert.Equal(300, UserPreferences.m_DPI);

            // All subfolders are searched for user.config, so the check does not depend on which
            // subfolder the settings file is written to.
            string[] fichiers = Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "user.config", SearchOption.AllDirectories);
            Assert.Contains(fichiers, f => File.ReadAllText(f).Contains("scanner-3"));
        }
    }
}
