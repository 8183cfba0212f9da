using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using LibScan;
using Microsoft.Win32;
using ScanTV.Tools;
using WIA;
using Xunit;

namespace LibScan.Tests
{
    /// <summary>
    /// Scans through the WIA stand-in of stubs/WIA; each test plugs a scanner whose feeder holds
    /// pages of one plain colour each (half an inch wide at 96 dpi), written into a temporary folder.
    /// </summary>
    public class ADFScanTests : IDisposable
    {
        readonly string dossier = Path.Combine(Path.GetTempPath(), "libscan-" + Guid.NewGuid().ToString("N"));

        public ADFScanTests()
        {
            Directory.CreateDirectory(dossier);
        }

        public void Dispose()
        {
            Directory.Delete(dossier, true);
        }

        string[] Pages(params Color[] couleurs)
        {
            var fichiers = new List<string>();
            foreach (Color couleur in couleurs)
            {
                string fichier = Path.Combine(dossier, "source" + fichiers.Count + ".png");
                using (var page = new Bitmap(48, 72))
                {
                    page.SetResolution(96, 96);
                    using (Graphics g = Graphics.FromImage(page)) g.Clear(couleur);
                    page.Save(fichier, System.Drawing.Imaging.ImageFormat.Png);
                }
                fichiers.Add(fichier);
            }
            return fichiers.ToArray();
        }

        /// <summary>Saves each page as the host does; gives the events in the order raised.</summary>
        static List<string> Scanner(string deviceId, ScanColor couleur, int dpi, Func<int, string> nomFichier)
        {
            var evenements = new List<string>();
            var scan = new ADFScan();
            scan.Scanning += (s, e) =>
            {
                string fichier = nomFichier(evenements.Count + 1) + "." + e.ScannedImage.FileExtension;
                e.ScannedImage.SaveFile(fichier);
                evenements.Add(fichier);
            };
            scan.ScanComplete += (s, e) => evenements.Add("ScanComplete");
            scan.BeginScan(deviceId, couleur, dpi);
            return evenements;
        }

        static Color Centre(string fichier, int largeur)
        {
            using (var image = new Bitmap(fichier))
            {
                Assert.Equal(largeur, image.Width);
                return image.GetPixel(image.Width / 2, image.Height / 2);
            }
        }

        [Fact]
        public void FeederOfThreePagesGivesThreeScanningEventsInOrderThenScanComplete()
        {
            Scanners.Brancher("chargeur", Pages(Color.Red, Color.Lime, Color.Blue));
            var evenements = Scanner("chargeur", ScanColor.Color, 200, n => Path.Combine(dossier, "page" + n));

            Assert.Equal(4, evenements.Count);
            Assert.Equal("ScanComplete", evenements[3]);
            Assert.Equal(Color.Red.ToArgb(), Centre(evenements[0], 100).ToArgb());
            Assert.Equal(Color.Lime.ToArgb(), Centre(evenements[1], 100).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), Centre(evenements[2], 100).ToArgb());
        }

        [Fact]
        public void EmptyFeederEndsTheScanWithoutPage()
        {
            Scanners.Brancher("vide", Pages());
            Assert.Equal(new[] { "ScanComplete" }, Scanner("vide", ScanColor.Color, 200, n => Path.Combine(dossier, "page" + n)));
        }

        [Fact]
        public void UnknownDeviceGivesExceptionWIAWithItsCodeAndLabel()
        {
            var ex = Assert.Throws<ExceptionWIA>(() => new ADFScan().BeginScan("absent", ScanColor.Color, 200));
            Assert.Equal(CodeErreurWIA.WIA_S_NO_DEVICE_AVAILABLE, ex.CodeErreur);
            Assert.StartsWith("Aucun scanner n'a été trouvé.", ex.Message);
        }

        /// <summary>
        /// As the ScanTV program runs it: the scanner from the registry, colour and resolution
        /// from the preferences, each page saved in the temp folder under a name holding the
        /// process id, then the session's files cleaned. Mono keeps HKLM under MONO_REGISTRY_PATH
        /// (set before any registry access), HKCU and the settings under the HOME of the test run.
        /// </summary>
        [Fact]
        public void ScanTVFlowSavesPagesInTheTempFolderThenCleansThem()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(dossier, "registry"));
            string install = Path.Combine(dossier, "App");
            using (var cle = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\App.exe"))
                cle.SetValue("Path", install);
            new BDR().saveDevice("scantv");
            UserPreferences.SaveCouleur((int)ScanColor.Gray);
            UserPreferences.SaveDPI(150);
            Scanners.Brancher("scantv", Pages(Color.Red, Color.Blue));

            new BDR();
            string temp = TempFiles.createTempDirectory();
            string pid = Process.GetCurrentProcess().Id.ToString();
            var evenements = Scanner(BDR.m_device, (ScanColor)UserPreferences.m_Couleur, UserPreferences.m_DPI, n => temp + "/page_" + pid + "_" + n);

            Assert.Equal((install + "/outils/temp").Replace("\\", "/"), temp);
            Assert.Equal(3, evenements.Count);
            foreach (string page in evenements.GetRange(0, 2))
            {
                Color gris = Centre(page, 75);
                Assert.True(gris.R == gris.G && gris.G == gris.B && gris.R > 0 && gris.R < 255, gris.ToString());
            }
            using (new TempFiles()) { }
            Assert.Empty(Directory.GetFiles(temp));
        }
    }
}
