using System;
using System.Runtime.InteropServices;
using System.Text;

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

        // The host reads its buffers in the ANSI code page 1252.
        static string Chaine(IntPtr Buf)
        {
            int n = 0;
            while (Marshal.ReadByte(Buf, n) != 0) n++;
            byte[] Octets = new byte[n];
            Marshal.Copy(Buf, Octets, 0, n);
            return Encoding.GetEncoding(1252).GetString(Octets);
        }
    }
}
