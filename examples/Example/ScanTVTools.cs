/*
 * Constructs a BDR and prints its static install-folder and scanner fields, showing "(none)" when
 * a field is null. Then it saves 200 dpi and colour 1, reads both preference fields back and
 * prints the path that createTempDirectory returns.
 */
using System;
using ScanTV.Tools;

namespace Example
{
    static partial class Program
    {
        static partial void ScanTVTools()
        {
            Titre("ScanTVTools");
            var bdr = new BDR();
            Console.WriteLine("install folder: " + (BDR.m_cheminTV ?? "(none)") + ", scanner: " + (BDR.m_device ?? "(none)"));
            UserPreferences.SaveDPI(200);
            UserPreferences.SaveCouleur(1);
            Console.WriteLine("preferences: colour " + UserPreferences.m_Couleur + ", " + UserPreferences.m_DPI + " dpi");
            Console.WriteLine("temp folder: " + TempFiles.createTempDirectory());
        }
    }
}
