/*
 * Reads, exports, adds and removes certificates in one named certificate store of the current
 * user. Each method builds its own X509Store, opens it (read-only for lookups, read-write for
 * changes) and closes it in a finally block, so no store handle is shared between calls. Lookup,
 * export and deletion find a certificate by comparing the given string, exactly and
 * case-sensitively, with the simple name from GetNameInfo, which is the subject CN when there is
 * one. addToStore takes a certificate already built elsewhere, such as one fetched over LDAP.
 */
using LibSCOR.Trace_Exception;
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace LibSCOR.Certificats
{
    public static class Magasin
    {
        // Nom du magasin de certificats
        private static readonly string nomMagasin = "Evrovik-SCOR";

        /// <summary>
        /// Détermine si un adresse LDAP bien qu'un certificat se trouve sur le magasin.
        /// Si oui, on renvoit l'instance X509Certificate2 du certificat en question. 
        /// Sinon, on renvoit null
        /// </summary>
        /// <param name="adresse">L'adresse du CRL ou du certificat</param>
        public static X509Certificate2 getCertificatWithName(String adresse)
        {
            TraceSCOR.TraceCom("Cherche un certificat dans le magasin");
            // Ouverture d'un certificat du magasin
            X509Store store = new X509Store(nomMagasin, System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser);
            String valeur = "";
            try
            {
                // The finally block closes the store even when a certificate is returned from
                // inside the loop.
                store.Open(OpenFlags.ReadOnly);

                X509Certificate2Collection certCollection = store.Certificates;
                // The first certificate whose simple name equals adresse is returned, and later
                // certificates with the same name are never reached. Null is returned when nothing
                // matches. Passing false to GetNameInfo reads the subject, not the issuer.
                foreach (X509Certificate2 cert in certCollection)
                {
                    // CN du subject (une valeur entre guillemets peut contenir = , ou +)
                    valeur = cert.GetNameInfo(X509NameType.SimpleName, false);

                    if (valeur.Equals(adresse))
                    {
                        return cert;
                    } // if
                } // foreach

                return null;
            }
            finally
            {
                store.Close();
            } // try finally
        } // getCertificatWithName
        /// <summary>
        /// Looks up a certificate by simple name, as getCertificatWithName does, writes its raw DER
        /// bytes to cheminDossierX509\adresse.cer (replacing any existing file) and returns that
        /// path. The folder must already exist; otherwise File.WriteAllBytes throws, and the
        /// exception leaves the method after the store is closed. Returns null when no name
        /// matches.
        /// </summary>
        public static String extraitCert(String adresse, String cheminDossierX509)
        {
            TraceSCOR.TraceCom("Extrait un certificat du magasin");
            // Ouverture d'un certificat du magasin
            X509Store store = new X509Store(nomMagasin, System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser);
            String valeur = "";
            try
            {
                store.Open(OpenFlags.ReadOnly);

                X509Certificate2Collection certCollection = store.Certificates;
                foreach (X509Certificate2 cert in certCollection)
                {
                    // CN du subject (une valeur entre guillemets peut contenir = , ou +)
                    valeur = cert.GetNameInfo(X509NameType.SimpleName, false);

                    if (valeur.Equals(adresse))
                    {
                        // Ecriture dans le dossier spécifié par l'utilisateur.
                        File.WriteAllBytes(cheminDossierX509 + "\\" + adresse + ".cer", cert.GetRawCertData());
                        // The returned path is built the same way as the one just written. If the
                        // file is not found, the loop moves on to later certificates, and another
                        // one with the same name would write to the same file.
                        if (File.Exists(cheminDossierX509 + "\\" + adresse + ".cer"))
                        {
                            return cheminDossierX509 + "\\" + adresse + ".cer";
                        } // if
                    } // if
                } // foreach

                return null;
            }
            finally
            {
                store.Close();
            } // try finally
        } // extraitCert
        /// <summary>
        /// Ajoute un certificat sur le magasin.
        /// Il suffit de le récupérer avec LDAP puis de l'envoyer à cette fonction
        /// </summary>
        /// <param name="cert">L'instance X509Certificate2 du certificat à ajoute au magasin</param>
        public static void addToStore(X509Certificate2 cert)
        {
            TraceSCOR.TraceCom("Ajoute un certificat dans le magasin");
            // Ouverture du magasin sous forme de stream de données
            X509Store store = new X509Store(nomMagasin, System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser);
            // The store is open only for this single Add and is closed even if Open or Add throws,
            // in which case the exception reaches the caller.
            try
            {
                // Ouverture en mode écriture
                store.Open(OpenFlags.ReadWrite);
                // Ajout au magasin du certificat
                store.Add(cert);
            }
            finally
            {
                // Fermeture du magasin
                store.Close();
            } // try-finally
        } // addToStore
        /// <summary>
        /// Enleve le certificat du magasin dont le CN (Common Name) est mis en paramètre de la fonction
        /// Si ce certificat n'existe pas, aucune action n'est lancée.
        /// </summary>
        public static void deleteFromStoreWithName(String nomCert)
        {
            TraceSCOR.TraceCom("Supprime un certificat du magasin");
            // Ouverture du magasin sous forme de stream de données
            X509Store store = new X509Store(nomMagasin, System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser);
            // Holds the last matching certificate, because later matches overwrite earlier ones.
            // With duplicate names only that last one is removed and the others stay; when nothing
            // matches, the store is left unchanged.
            X509Certificate2 cert2Supps = null;
            String valeur = "";
            try
            {
                // Ouverture du magasin en mode écriture
                store.Open(OpenFlags.ReadWrite);

                // Recherche des certificats satifaisant à un CN (x500)
                X509Certificate2Collection certCollection = store.Certificates;
                foreach (X509Certificate2 cert in certCollection)
                {
                    // CN du subject (une valeur entre guillemets peut contenir = , ou +)
                    valeur = cert.GetNameInfo(X509NameType.SimpleName, false);

                    if (valeur.Equals(nomCert))
                    {
                        cert2Supps = cert;
                    } // if
                } // foreach
                // Si un certificat valide a été trouvé
                if (cert2Supps != null)
                {
                    // Suppression du certificat
                    store.Remove(cert2Supps);
                } // if
            }
            finally
            {
                // Fermeture du magasin
                store.Close();
            } // try-finally
        } // deleteFromStoreWithName
    } // Magasin
} // Certificats
