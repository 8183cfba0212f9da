/*
 * Calls the LibSCOR exports in order and prints each one's return value before its text. The
 * version and an error label go into one 256-byte unmanaged buffer. An entity is allocated, given
 * a property, read back and freed, and the buffer is released last.
 */
using System;
using System.Runtime.InteropServices;
using LibSCOR.DLL;
using LibSCOR.Tools;
using LibSCOR.Trace_Exception;

namespace Example
{
    static partial class Program
    {
        // The encryption jobs need an insurer's LDAP directory: see the tests (slapd).
        static partial void LibSCOR()
        {
            Titre("LibSCOR");
            IntPtr buf = Marshal.AllocHGlobal(256);
            Console.WriteLine(FctExportees.SCOR_GetVersionDLL(buf, 256) + ": version " + Marshal.PtrToStringAnsi(buf));
            // The label goes through Chaine, which decodes code page 1252, while the version above
            // is read with the system ANSI decoding.
            Console.WriteLine(FctExportees.SCOR_GetLibelleErreur((short)CodeErreurSCOR.ERR_CERTIF_REVOQUE, buf, 256) + ": label " + Chaine(buf));
            Entite handle;
            FctExportees.SCOR_AllouerEntite(out handle);
            FctExportees.SCOR_SetProp(handle, "email_amo", "AMO-TEST");
            Console.WriteLine(FctExportees.SCOR_GetProp(handle, "EMAIL_AMO", buf, 256) + ": email_amo = " + Marshal.PtrToStringAnsi(buf));
            Console.WriteLine(FctExportees.SCOR_LibererEntite(handle, true) + ": handle freed");
            Marshal.FreeHGlobal(buf);
        }
    }
}
