/*
 * Runs the AtHome portal server as a child process under mono and copies the two "name = address"
 * lines it prints into this program's appSettings. Only then does it call the library, so the
 * library's settings reads find those addresses. The calls go init, patient sync, read-back by the
 * returned id, then term, and the child process is killed whatever happens.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using LibAtHome.AtHome;
using LibAtHome.DLL;
using LibEntite.Tools;

namespace Example
{
    static partial class Program
    {
        /// <summary>
        /// Starts the stand-in stubs/ServeurAtHome (built with the solution) on a free port, writes
        /// the two portal addresses it prints into this program's settings, then does the host's
        /// part: load, synchronise a patient, read it back, unload.
        /// </summary>
        static partial void LibAtHome()
        {
            Titre("LibAtHome");
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            var exe = Path.GetFullPath(Path.Combine(bin, "../../../../../stubs/ServeurAtHome/bin/Debug/net48/ServeurAtHome.exe"));
            // Standard output is redirected because the settings come from the server's first two
            // lines; the path climbs five folders from this program's bin folder to the solution
            // root.
            var serveur = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" 0") { UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                for (int i = 0; i < 2; i++)
                {
                    // Splits at the first " = " only, so a value may itself contain " = "; a line
                    // with no separator leaves a single part, and reading index 1 then throws.
                    var reglage = serveur.StandardOutput.ReadLine().Split(new[] { " = " }, 2, StringSplitOptions.None);
                    // Removing the key first leaves only this run's value, instead of adding onto
                    // one saved by an earlier run.
                    config.AppSettings.Settings.Remove(reglage[0]);
                    config.AppSettings.Settings.Add(reglage[0], reglage[1]);
                }
                config.Save(ConfigurationSaveMode.Modified, true);
                // Drops the cached section, so later appSettings reads in this process see the
                // addresses just saved.
                ConfigurationManager.RefreshSection("appSettings");

                var props = new Entite();
                props["api_key"] = "cle-api";
                props["api_secret"] = "secret-api";
                props["instance_code"] = "CLI01";
                props["ressources"] = Path.GetTempPath();
                Console.WriteLine("AtHome_InitLIB: " + FctExportees.AtHome_InitLIB(props));

                var patient = new Entite();
                patient["nom"] = "Martin";
                patient["prenom"] = "Jeanne";
                patient["nom_naissance"] = "Durand";
                patient["sexe_id"] = "F";
                patient["date_naissance"] = "19480521";
                patient["dom_ville"] = "Lyon";
                patient["dom_cp"] = "69003";
                Entite resultat;
                Console.WriteLine("AtHome_SynchroPatient: " + FctExportees.AtHome_SynchroPatient(patient, out resultat));
                // The result is printed and read back only when the sync call gave one.
                if (resultat != null)
                {
                    Console.Write(resultat);
                    var lecture = new Entite();
                    // GetProp<string> throws ExceptionEntite when the result has no id key; the
                    // finally below still stops the server.
                    lecture["id"] = resultat.GetProp<string>("id");
                    Console.WriteLine("ConsulterPatient:");
                    Console.Write(ConsulterPatient.Lancer(lecture));
                }
                Console.WriteLine("AtHome_TermLIB: " + FctExportees.AtHome_TermLIB());
            }
            finally
            {
                serveur.Kill();
                serveur.WaitForExit();
            }
        }
    }
}
