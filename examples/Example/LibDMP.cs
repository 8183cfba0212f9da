using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using LibDMP.DLL;
using LibDMP.Trace_Exception;

namespace Example
{
    static partial class Program
    {
        static partial void LibDMP()
        {
            Titre("LibDMP");
            IntPtr Buf = Marshal.AllocHGlobal(256);
            try
            {
                // The settings the host gives; the ressources folder ships next to LibDMP.dll
                var Opt = new global::LibDMP.Tools.Entite();
                Opt["ressources"] = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ressources");
                Opt["lps_id"] = "1.2.250.1.999.1";
                Opt["lps_nom"] = "Example";
                Opt["lps_version"] = "1.0";
                Opt["lps_id_homologation_dmp"] = "HOMOLOGATION";
                Opt["oid_societe"] = "1.2.250.1.999";
                Opt["oid_lps"] = "1";
                Opt["si_dmp_domain"] = "127.0.0.1";
                Opt["editeur_id"] = "EXAMPLE";
                Console.WriteLine("DMP_InitLIB: " + FctExportees.DMP_InitLIB(Opt));

                FctExportees.DMP_GetVersionDLL(Buf, 256);
                Console.WriteLine("DMP_GetVersionDLL: " + Chaine(Buf));

                FctExportees.DMP_GetLibelleErreur((short)CodeErreurDMP.AS_CLOSED, Buf, 256);
                Console.WriteLine("DMP_GetLibelleErreur(" + (short)CodeErreurDMP.AS_CLOSED + "): " + Chaine(Buf));

                FctExportees.DMP_CalculerINSC("Hélène", "19800115", "2800175123456", Buf);
                string INSC = Chaine(Buf);
                bool Valide;
                FctExportees.DMP_INSCEstValide(INSC, out Valide);
                Console.WriteLine("DMP_CalculerINSC: " + INSC + " (key valid: " + Valide + ")");

                Console.WriteLine("DMP_TermLIB: " + FctExportees.DMP_TermLIB());
            }
            finally
            {
                Marshal.FreeHGlobal(Buf);
            }
        }

        static string Chaine(IntPtr Buf)
        {
            int n = 0;
            while (Marshal.ReadByte(Buf, n) != 0) n++;
            byte[] Octets = new byte[n];
            Marshal.Copy(Buf, Octets, 0, n);
            return Encoding.Default.GetString(Octets);
        }
    }
}
