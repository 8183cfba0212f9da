using System;

namespace Example
{
    /// <summary>
    /// The host's calls, one part per library (one file each). A part whose library is not in the
    /// build yet is a partial method with no body, and its call is left out.
    /// </summary>
    static partial class Program
    {
        static partial void ScanTVTools();
        static partial void LibCPS();
        static partial void LibAtHome();
        static partial void LibPDF();
        static partial void LibScan();
        static partial void LibSCOR();
        static partial void LibDMP();

        static void Main()
        {
            ScanTVTools();
            LibCPS();
            LibAtHome();
            LibPDF();
            LibScan();
            LibSCOR();
            LibDMP();
        }

        static void Titre(string nom)
        {
            Console.WriteLine();
            Console.WriteLine("== " + nom + " ==");
        }
    }
}
