using System;
using System.Diagnostics;
using System.IO;
using LibScan;
using ScanTV.Tools;

namespace Example
{
    static partial class Program
    {
        /// <summary>
        /// The ScanTV flow against the WIA stand-in (stubs/WIA): a scanner with three pages in its
        /// feeder, chosen in the registry; colour and resolution from the preferences; each page
        /// saved in the temp folder under a name holding the process id, then the session cleaned.
        /// </summary>
        static partial void LibScan()
        {
            Titre("LibScan");
            WIA.Scanners.Brancher("scanner-exemple", 3);
            new BDR().saveDevice("scanner-exemple");
            UserPreferences.SaveCouleur((int)ScanColor.Gray);
            UserPreferences.SaveDPI(150);

            new BDR();
            string temp = TempFiles.createTempDirectory();
            string pid = Process.GetCurrentProcess().Id.ToString();
            int pages = 0;
            var scan = new ADFScan();
            scan.Scanning += (s, e) =>
            {
                string fichier = temp + "/page_" + pid + "_" + (++pages) + "." + e.ScannedImage.FileExtension;
                e.ScannedImage.SaveFile(fichier);
                Console.WriteLine("page " + pages + ": " + fichier + " (" + new FileInfo(fichier).Length + " bytes)");
            };
            scan.ScanComplete += (s, e) => Console.WriteLine("scan complete: " + pages + " pages");
            scan.BeginScan(BDR.m_device, (ScanColor)UserPreferences.m_Couleur, UserPreferences.m_DPI);

            using (new TempFiles()) { }
            Console.WriteLine("pages left in the temp folder after cleaning: " + Directory.GetFiles(temp, "page_" + pid + "_*").Length);
        }
    }
}
