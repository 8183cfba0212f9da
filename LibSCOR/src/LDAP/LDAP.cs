/*
 * Fetches certificates and CRLs from an LDAP directory, given a full LDAP path. The three fetchers
 * share one pattern: bind to the path with FastBind, run a DirectorySearcher with its default
 * settings, and walk each result's property names. At the first property whose name contains the
 * wanted binary attribute text and holds a value, they read the bytes through ValeurBinaire.Lire
 * with the result path and property name. getCertif looks for the user certificate,
 * getInterEtRacine for the CA certificate and getCRLByte for the revocation list, which getCRL
 * then passes to Certificats.convertCRL. Any failure is rethrown as ExceptionsSCOR with
 * ERR_CONNEXION_SERVEUR.
 */
using LibSCOR.Certificats;
using LibSCOR.Trace_Exception;
using System;
using System.DirectoryServices;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.X509;

namespace LibSCOR.LDAP
{
    public class LDAP
    {
        /// <summary>
        /// Fonction de récupération des certficats AMO ou AMC
        /// </summary>
        /// <param name="adresseLDAPCertif">Adresse LDAP du certificat</param>
        /// <returns>Retourne le certificat récupéré en fonction du vecteur LDAP</returns>
        public static X509Certificate2 getCertif(String adresseLDAPCertif)
        {
            TraceSCOR.TraceCom("Récupération du certificat AMO ou AMC en fonction de l'adresse LDAP");
            // On instancie une entrée dans l'annuaire LDAP
            try
            {
                // The using blocks dispose the entry, the searcher and the result collection even
                // when a certificate is returned from deep inside the loops.
                using (DirectoryEntry dirEntryCertif = new DirectoryEntry())
                {
                    // On met l'URL du serveur LDAP (vecteur fourni par le serveur).
                    dirEntryCertif.Path = adresseLDAPCertif;
                    // On spécifie le type d'authentification
                    dirEntryCertif.AuthenticationType = AuthenticationTypes.FastBind;
                    // On fait une recherche à l'endroit indiqué précédemment
                    using (DirectorySearcher dirSearchCertif = new DirectorySearcher(dirEntryCertif))
                    // Récupère le résultat de la recherche ldap
                    using (SearchResultCollection srCertif = dirSearchCertif.FindAll())
                    {
                        // Récupération du tableau de byte correspondand
                        // au certificat.
                        foreach (SearchResult sr in srCertif)
                        {
                            // Propriétés du certificat
                            ResultPropertyCollection retCertif = sr.Properties;

                            // On récupère le nom de chaque propriété
                            foreach (string propName in retCertif.PropertyNames)
                            {
                                // On vérifie si la propriété est "usercertificate"
                                if (propName.Contains("usercertificate;binary"))
                                {
                                    // This loop only makes sure the attribute holds at least one
                                    // value. The value itself is not used: the bytes are read
                                    // again through ValeurBinaire.Lire, and the method returns on
                                    // the first iteration.
                                    foreach (object value in retCertif[propName])
                                    {
                                        // On construit le certificat à partir des bytes contenus dans le champ
                                        return new X509Certificate2(ValeurBinaire.Lire(sr.Path, propName));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Every exception ends up here, including a bad encoding rejected by the
                // X509Certificate2 constructor and an ExceptionsSCOR thrown inside the block, and
                // all of them become the same connection error code.
                throw new ExceptionsSCOR(CodeErreurSCOR.ERR_CONNEXION_SERVEUR);
            }
            // Null means the search completed but no result had a property whose name contains
            // "usercertificate;binary" and that holds a value.
            return null;
        }

        /// <summary>
        /// Fonction de récupération de la CRL en byte[]
        /// </summary>
        /// <param name="adresseLDAPCRL">Adresse LDAP de la CRL</param>
        /// <returns>Retourne la liste des certificats révoqués en byte sous la forme d'un tableau de byte. Retourne NULL en cas d'erreur.</returns>
        public static byte[] getCRLByte(String adresseLDAPCRL)
        {
            TraceSCOR.TraceCom("Récupération de la liste de révocation en fonction de l'adresse LDAP");
            // On instancie une entrée dans l'annuaire LDAP
            try
            {
                // Initialisation de variables de récupération des valeurs du subject
                object[] elementsSubjet = new object[2];

                // On sélectionne le répertoire
                using (DirectoryEntry dirEntryCertif = new DirectoryEntry())
                {
                    // Same bind and search as getCertif. Only the property text matched below
                    // differs, and the bytes are returned undecoded.
                    dirEntryCertif.Path = adresseLDAPCRL;
                    dirEntryCertif.AuthenticationType = AuthenticationTypes.FastBind;

                    // On fait une recherche dans le répertoire sélectionné
                    using (DirectorySearcher dirSearchCertif = new DirectorySearcher(dirEntryCertif))
                    // Récupère le résultat de la recherche ldap
                    using (SearchResultCollection srCertif = dirSearchCertif.FindAll())
                    {
                        // Récupération du tableau de byte correspondand
                        // au certificat.
                        foreach (SearchResult sr in srCertif)
                        {
                            // Propriétés du certificat
                            ResultPropertyCollection retCertif = sr.Properties;
                            foreach (string propName in retCertif.PropertyNames)
                            {
                                // The match uses Contains with the exact case written here, so any
                                // property name that includes this text is accepted, and the first
                                // one found wins.
                                if (propName.Contains("certificaterevocationlist;binary"))
                                {
                                    foreach (object value in retCertif[propName])
                                    {
                                        return ValeurBinaire.Lire(sr.Path, propName);
                                    }
                                } // if
                            } // foreach

                        }
                    }
                }
            }
            catch (Exception)
            {
                throw new ExceptionsSCOR(CodeErreurSCOR.ERR_CONNEXION_SERVEUR);
            }
            // Reached when no result carries the CRL attribute. getCRL passes this null on to
            // convertCRL, where the MemoryStream constructor throws.
            return null;
        }

        /// <summary>
        /// Fonction de récupération de la CRL en X509Crl
        /// </summary>
        /// <param name="adresseLDAPCRL">Adresse LDAP de la CRL</param>
        /// <returns>Retourne la liste des certificats révoqués sous la forme d'un objet X509Crl. Retourne NULL en cas d'erreur.</returns>
        public static X509Crl getCRL(String adresseLDAPCRL)
        {
            TraceSCOR.TraceCom("Récupération de la liste de révocation en fonction de l'adresse LDAP");
            X509Crl crl = null;
            // Errors from the LDAP fetch already arrive as ERR_CONNEXION_SERVEUR. Decoding errors,
            // including the null array that means no CRL was found, are mapped to the same code
            // here. As a result this method never returns null: it either returns a new X509Crl or
            // throws.
            try
            {
                // Récupération du contenu de la CRL
                byte[] tabBytes = getCRLByte(adresseLDAPCRL);
                // Conversion au format X509CRL
                crl = Certificats.Certificats.convertCRL(tabBytes);
            }
            catch (Exception)
            {
                throw new ExceptionsSCOR(CodeErreurSCOR.ERR_CONNEXION_SERVEUR);
            }
            return crl;
        }


        /// <summary>
        /// Fonction de récupération des certificats racines et intermédiares
        /// </summary>
        /// <param name="adresseLDAPInterEtRacine">Adresse LDAP du certificat</param>
        /// <returns>Retourne le certificat récupéré en fonction du vecteur LDAP</returns>
        public static X509Certificate2 getInterEtRacine(String adresseLDAPInterEtRacine)
        {
            TraceSCOR.TraceCom("Récupération du certificat intermédiaire ou racine en fonction de l'adresse LDAP");
            try
            {
                // Initialisation de variables de récupération des valeurs du subject
                object[] elementsSubject = new object[2];

                // On sélectionne le répertoire
                using (DirectoryEntry dirEntryCertif = new DirectoryEntry())
                {
                    // Same bind and search as getCertif, but it matches "cacertificate;binary" to
                    // fetch root and intermediate CA certificates.
                    dirEntryCertif.Path = adresseLDAPInterEtRacine;
                    dirEntryCertif.AuthenticationType = AuthenticationTypes.FastBind;

                    // On fait une recherche dans le répertoire sélectionné
                    using (DirectorySearcher dirSearchCertif = new DirectorySearcher(dirEntryCertif))
                    // Récupère le résultat de la recherche ldap
                    using (SearchResultCollection srCertif = dirSearchCertif.FindAll())
                    {
                        // Récupération du tableau de byte correspondand
                        // au certificat.
                        foreach (SearchResult sr in srCertif)
                        {
                            // Propriétés du certificat
                            ResultPropertyCollection retCertif = sr.Properties;
                            foreach (string propName in retCertif.PropertyNames)
                            {
                                if (propName.Contains("cacertificate;binary"))
                                {
                                    foreach (object value in retCertif[propName])
                                    {
                                        // Only the first matching property and the first result
                                        // that has one are used. Any other CA certificates under
                                        // the same path are ignored.
                                        return new X509Certificate2(ValeurBinaire.Lire(sr.Path, propName));
                                    } // foreach
                                } // if
                            } // foreach

                        }
                    }
                }
            }
            catch (Exception)
            {
                // As in getCertif, certificate decoding failures and directory errors are both
                // reported as ERR_CONNEXION_SERVEUR.
                throw new ExceptionsSCOR(CodeErreurSCOR.ERR_CONNEXION_SERVEUR);
            }
            // Null when no result under the path has a property whose name contains
            // "cacertificate;binary" with a value.
            return null;
        }
    }
}
