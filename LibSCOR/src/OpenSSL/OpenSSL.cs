using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using LibSCOR.Certificats;
using LibSCOR.Trace_Exception;

namespace LibSCOR.OpenSSL
{
    /// <summary>
    /// Opérations confiées au programme openssl, pris dans le dossier OpenSSL du client, sinon
    /// dans le PATH.
    /// </summary>
    public static class OpenSSL
    {
        // Fichier des certificats racine et intermédiaire et de la CRL, écrit par verifyPreparation
        private const string FICHIER_CHAINE = "chaine.pem";

        /// <summary>
        /// Sépare l'e-mail signé en deux : le certificat du signataire (nomCertif.pem dans le
        /// dossier) et le message (fichierMSG). La signature est vérifiée, pas la chaîne.
        /// </summary>
        public static void getPemFromFile(string cheminDossierX509, string nomCertif, string cheminEmail, string fichierMSG)
        {
            TraceSCOR.TraceCom("Extraction du certificat et du message de l'e-mail signé");
            Executer(cheminDossierX509, CodeErreurSCOR.ERR_OPENSSL, "smime", "-verify", "-noverify",
                "-in", Chemin(cheminEmail), "-signer", Chemin(cheminDossierX509 + "\\" + nomCertif + ".pem"), "-out", Chemin(fichierMSG));
        }

        /// <summary>
        /// Convertit un certificat PEM en DER (.cer à côté du .pem)
        /// </summary>
        public static void pemToCer(string cheminOpenSSL, string cheminPem)
        {
            TraceSCOR.TraceCom("Conversion d'un certificat PEM en DER");
            Executer(cheminOpenSSL, CodeErreurSCOR.ERR_OPENSSL, "x509", "-in", Chemin(cheminPem),
                "-outform", "DER", "-out", Chemin(Path.ChangeExtension(cheminPem, "cer")));
        }

        /// <summary>
        /// Extrait du magasin le certificat nommé vers le dossier OpenSSL (.cer) et l'écrit aussi en
        /// PEM à côté. Renvoie le chemin du .cer.
        /// </summary>
        public static string cerToPem(string nomCertif, string cheminOpenSSL)
        {
            TraceSCOR.TraceCom("Extraction d'un certificat du magasin au format PEM");
            string cheminCer = Magasin.extraitCert(nomCertif, cheminOpenSSL);
            if (cheminCer == null)
                throw new ExceptionsSCOR(CodeErreurSCOR.ERR_CERTIF_INTROUVABLE, "Certificat " + nomCertif + " introuvable dans le magasin.");
            Executer(cheminOpenSSL, CodeErreurSCOR.ERR_OPENSSL, "x509", "-inform", "DER", "-in", Chemin(cheminCer),
                "-out", Chemin(Path.ChangeExtension(cheminCer, "pem")));
            return cheminCer;
        }

        /// <summary>
        /// Chiffre un fichier (enveloppe CMS, DER) pour le certificat dont le .pem est à côté de
        /// cheminCer. Le résultat prend l'extension donnée.
        /// </summary>
        public static void makeEnvelopCMS(string cheminOpenSSL, string cheminFichier, string extension, string cheminCer)
        {
            TraceSCOR.TraceCom("Chiffrement d'un fichier");
            Executer(cheminOpenSSL, CodeErreurSCOR.ERR_OPENSSL, "cms", "-encrypt", "-binary", "-aes256",
                "-in", Chemin(cheminFichier), "-outform", "DER", "-out", Chemin(Path.ChangeExtension(cheminFichier, extension)),
                Chemin(Path.ChangeExtension(cheminCer, "pem")));
        }

        /// <summary>
        /// Ecrit dans le dossier les certificats racine et intermédiaire du magasin et la CRL, en
        /// PEM, dans le fichier que lit verifyCertif.
        /// </summary>
        public static void verifyPreparation(string cheminDossierX509, string nomRacine, string nomCRLEtInter, string cheminCRL)
        {
            TraceSCOR.TraceCom("Préparation de la vérification de la chaîne de certification");
            StringBuilder chaine = new StringBuilder();
            foreach (string nom in new string[] { nomRacine, nomCRLEtInter })
            {
                string cheminCer = cerToPem(nom, cheminDossierX509);
                chaine.Append(File.ReadAllText(Path.ChangeExtension(cheminCer, "pem")));
                File.Delete(cheminCer);
                File.Delete(Path.ChangeExtension(cheminCer, "pem"));
            }
            Executer(cheminDossierX509, CodeErreurSCOR.ERR_OPENSSL, "crl", "-inform", "DER", "-in", Chemin(cheminCRL),
                "-out", Chemin(cheminCRL + ".pem"));
            chaine.Append(File.ReadAllText(cheminCRL + ".pem"));
            File.Delete(cheminCRL + ".pem");
            File.WriteAllText(cheminDossierX509 + "\\" + FICHIER_CHAINE, chaine.ToString());
        }

        /// <summary>
        /// Vérifie le certificat du magasin par la chaîne et la CRL préparées. Renvoie le chemin
        /// du .cer (le .pem est à côté).
        /// </summary>
        public static string verifyCertif(string cheminDossierX509, string nomCertif)
        {
            TraceSCOR.TraceCom("Vérification du certificat par la chaîne de certification");
            string cheminCer = cerToPem(nomCertif, cheminDossierX509);
            Executer(cheminDossierX509, CodeErreurSCOR.ERR_CHAINE_CERTIF_INVALIDE, "verify", "-crl_check",
                "-CAfile", Chemin(cheminDossierX509 + "\\" + FICHIER_CHAINE), Chemin(Path.ChangeExtension(cheminCer, "pem")));
            return cheminCer;
        }

        // Chemin complet passé au programme (les "\" des chemins deviennent le séparateur du système)
        private static string Chemin(string chemin)
        {
            return Path.GetFullPath(chemin);
        }

        private static string TrouverOpenSSL(string cheminOpenSSL)
        {
            string dossiers = (cheminOpenSSL ?? "") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH");
            foreach (string dossier in dossiers.Split(Path.PathSeparator))
            {
                if (dossier.Length == 0) continue;
                foreach (string nom in new string[] { "openssl.exe", "openssl" })
                    if (File.Exists(Path.Combine(dossier, nom))) return Path.GetFullPath(Path.Combine(dossier, nom));
            }
            throw new ExceptionsSCOR(CodeErreurSCOR.ERR_OPENSSL_EXE_INTROUVABLE);
        }

        // Lance openssl ; un code de sortie non nul lève codeEchec avec ce qu'openssl a écrit.
        private static void Executer(string cheminOpenSSL, CodeErreurSCOR codeEchec, params string[] args)
        {
            StringBuilder ligne = new StringBuilder();
            foreach (string arg in args) ligne.Append("\"").Append(arg).Append("\" ");

            ProcessStartInfo info = new ProcessStartInfo(TrouverOpenSSL(cheminOpenSSL), ligne.ToString());
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            TraceSCOR.TraceCom("openssl " + info.Arguments);

            using (Process p = Process.Start(info))
            {
                var sortie = p.StandardOutput.ReadToEndAsync();
                string erreurs = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0)
                    throw new ExceptionsSCOR(codeEchec, "openssl " + args[0] + " : " + sortie.Result + erreurs);
            }
        }
    }
}
