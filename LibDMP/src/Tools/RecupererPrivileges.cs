/*
 * Checks whether the current Windows identity is in the built-in Administrator role; any exception
 * during the check is traced and turned into false, so callers never see it.
 */
using System;
using System.Security.Principal;
using LibDMP.Trace_Exception;

namespace LibDMP.Tools
{
    public class RecupererPrivileges
    {

        public static bool isAdministrateur()
        {
            bool resultat;
            try
            {
                WindowsIdentity _identity = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(_identity);
                resultat = principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (Exception ex)
            {
                // Writes only when the trace configuration loaded at least one entry.
                TraceDMP.TraceExc(ex);
                resultat = false;
            }

            return resultat;
        }
    }
}
