/*
 * Builds a throwaway test directory for each instance: the constructor makes a unique temporary
 * folder, points XDG_CONFIG_HOME at it, runs pki.sh with that folder and a free port, and starts
 * the LDAP server on that port. Tests then build entry URLs with Adresse and file paths with Pki.
 * Dispose stops the server and deletes the folder. Lancer and PortLibre also work on their own.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace LibSCOR.Tests
{
    /// <summary>
    /// A test PKI made with openssl (pki.sh) in a temporary folder, served by a slapd of its own on
    /// 127.0.0.1, and the X509 stores kept in that folder (XDG_CONFIG_HOME).
    /// </summary>
    public sealed class Annuaire : IDisposable
    {
        public const string O = "o=GIE-SESAM-VITALE-TEST";
        public readonly string Dossier;
        public readonly int Port;
        readonly Process slapd;

        public Annuaire()
        {
            Dossier = Path.Combine(Path.GetTempPath(), "libscor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dossier);
            // This sets a process-wide variable, so any code that reads it later in the process
            // sees this instance's folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Dossier, "config"));
            Port = PortLibre();
            Lancer("bash", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pki.sh"), Dossier, Port.ToString());
            slapd = Process.Start(new ProcessStartInfo("/usr/sbin/slapd",
                "-f " + Dossier + "/slapd.conf -h ldap://127.0.0.1:" + Port + "/ -d 0") { UseShellExecute = false });
            // Polls until the server accepts a TCP connection: 101 attempts with 100 ms pauses,
            // about ten seconds, before the last SocketException is thrown.
            for (int i = 0; ; i++)
            {
                try { using (new TcpClient("127.0.0.1", Port)) break; }
                catch (SocketException) { if (i == 100) throw; Thread.Sleep(100); }
            }
        }

        public string Adresse(string cn) { return "LDAP://127.0.0.1:" + Port + "/cn=" + cn + "," + O; }

        public string Pki(string fichier) { return Path.Combine(Dossier, "pki", fichier); }

        public static int PortLibre()
        {
            // Binding to port 0 lets the system pick an unused port, which is read back and
            // released.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>Runs a program and gives its standard output; a non-zero exit fails.</summary>
        public static string Lancer(string programme, params string[] args)
        {
            // Each argument is wrapped in double quotes, so ("a b", "c") becomes "a b" "c".
            var info = new ProcessStartInfo(programme, "\"" + string.Join("\" \"", args) + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var p = Process.Start(info))
            {
                // Standard error is read in the background while standard output is read here, so
                // a full pipe on either stream cannot stall the child.
                var erreurs = p.StandardError.ReadToEndAsync();
                string sortie = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new Exception(programme + " " + info.Arguments + ": " + erreurs.Result);
                return sortie;
            }
        }

        public void Dispose()
        {
            slapd.Kill();
            // Waits for the killed server to exit before its folder is deleted.
            slapd.WaitForExit();
            Directory.Delete(Dossier, true);
        }
    }
}
