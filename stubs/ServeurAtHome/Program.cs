// Stand-in for the vendor's customer portal and AtHome platform: starts Serveur (Serveur.cs).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ServeurAtHome
{
    public static class Program
    {
        /// <summary>
        /// mono ServeurAtHome.exe PORT [DONNEES.json] : écoute sur 127.0.0.1:PORT (0 : un port libre)
        /// jusqu'à Ctrl-C ; sans fichier, donnees.json à côté de l'exécutable. Écrit les deux
        /// réglages du programme hôte qui mènent à lui.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: mono ServeurAtHome.exe PORT [DONNEES.json]");
                return 2;
            }
            var chemin = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "donnees.json");
            int port = int.Parse(args[0]);
            if (port == 0)
            {
                var libre = new TcpListener(IPAddress.Loopback, 0);
                libre.Start();
                port = ((IPEndPoint)libre.LocalEndpoint).Port;
                libre.Stop();
            }
            var serveur = new Serveur(port, Donnees.Lire(chemin));
            serveur.Demarrer();
            Console.WriteLine("UrlCustomerWebService = " + serveur.UrlCustomerWebService);
            Console.WriteLine("UrlAuthenticationWebService = " + serveur.UrlAuthenticationWebService);
            Console.Out.Flush();
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
