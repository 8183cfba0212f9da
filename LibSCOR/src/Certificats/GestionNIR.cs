/*
 * Fetches, caches and checks a certificate chain for one end certificate, and does all of it from
 * the constructor. The intermediate and root certificates come from the certificate store, or from
 * LDAP when they are missing or expire within 15 days, and are then stored. The revocation list is
 * cached as a file in the OpenSSL folder and fetched again from LDAP once its next-update date has
 * passed. The end certificate is loaded the same way and is also replaced when the list revokes
 * it. A managed check and an OpenSSL verification then run, and the path that OpenSSL returns is
 * kept for getCheminCertif.
 */
using System;

using LibSCOR.OpenSSL;
using LibSCOR.Trace_Exception;
using LibSCOR.LDAP;
using Org.BouncyCastle.X509;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Security;

namespace LibSCOR.Certificats
{
    /// <summary>
    /// Gère le maximum de vérification possible concernant les certificats
    /// </summary>
    public class GestionNIR
    {
        /// <summary>
        /// Path returned by OpenSSL.verifyCertif; it stays empty until verification completes, and
        /// because the constructor throws on any failure, a constructed instance always holds the
        /// returned path.
        /// </summary>
        private string cheminCertif = "";

        /// <summary>
        /// Constructeur, réalise toutes les opérations de vérification possible
        /// </summary>
        /// <param name="adresseLDAPCertif">Adresse LDAP où doit se trouver le certificat</param>
        /// <param name="adresseLDAPCRLEtInter">Adresse LDAP où doit se trouver la liste de révocation et le certificat intermédiaire</param>
        /// <param name="adresseLDAPRacine">Adresse LDAP où doit se trouver le certificat racine</param>
        /// <param name="cheminDossierX509">Chemin vers le dossier OpenSSL du client</param>
        public GestionNIR(string adresseLDAPCertif, string adresseLDAPCRLEtInter, string adresseLDAPRacine, string cheminDossierX509)
        {
            TraceSCOR.TraceCom("Gestion du NIR");
            try
            {
                // The intermediate certificate and the CRL share one LDAP address, so the one name
                // derived from it serves for the store lookup, the CRL file name and the OpenSSL
                // preparation.
                string nomCRLEtInter = Certificats.getNom(adresseLDAPCRLEtInter);
                recuperationInter(adresseLDAPCRLEtInter, nomCRLEtInter);
                string nomRacine = Certificats.getNom(adresseLDAPRacine);
                recuperationRacine(adresseLDAPRacine, nomRacine);
                // Example: folder C:\ssl and name AC give C:\ssl\AC.crl; the separator is a
                // hard-coded backslash, so the path is Windows-style.
                string cheminCRL = cheminDossierX509 + "\\" + nomCRLEtInter + ".crl";
                // The CRL must be loaded before the end certificate, because recuperationCertif
                // tests the cached certificate against it.
                X509Crl crl = recuperationCRL(adresseLDAPCRLEtInter, cheminCRL);
                string nomCertif = Certificats.getNom(adresseLDAPCertif);
                X509Certificate2 certif = recuperationCertif(adresseLDAPCertif, nomCertif, crl);
                // Runs last, after the steps above have put the root, the intermediate and the CRL
                // in place.
                verificationCertif(cheminDossierX509, certif, crl, nomRacine, nomCRLEtInter, cheminCRL, nomCertif);
            }
            catch (ExceptionsSCOR e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Renvoie le chemin vers le certificat
        /// </summary>
        public String getCheminCertif(){
           return cheminCertif;
        }

        /// <summary>
        /// Récupération du certificat de l'AMO ou de l'AMC
        /// </summary>
        /// <param name="adresseLDAPCertif">Adresse LDAP</param>
        /// <param name="nomCertif">Nom du certificat</param>
        /// <returns>Certificat de l'AMO ou de l'AMC correspondant</returns>
        private X509Certificate2 recuperationCertif(string adresseLDAPCertif, string nomCertif, X509Crl crl)
        {
            TraceSCOR.TraceCom("Récupération du certificat AMO ou AMC");
            X509Certificate2 certif = null;
            try
            {
                // The store copy is preferred; LDAP is queried only when that copy is missing,
                // expires within 15 days or is revoked.
                certif = Magasin.getCertificatWithName(nomCertif);
                if (certif == null)
                {
                    TraceSCOR.TraceCom("Le certificat AMO ou AMC n'est pas présent dans le magasin");
                    certif = LDAP.LDAP.getCertif(adresseLDAPCertif);
                    if(certif == null)
                        throw new ExceptionsSCOR(CodeErreurSCOR.ERR_CERTIF_INVALIDE);
                    // A certificate downloaded here is not checked against the CRL in this method;
                    // that check happens later in verificationCertif through Certificats.isValid.
                    Magasin.addToStore(certif);
                }
                else
                {
                    // The CRL is a BouncyCastle object, so the .NET certificate is converted
                    // before IsRevoked can be called.
                    Org.BouncyCastle.X509.X509Certificate x509Certif = DotNetUtilities.FromX509Certificate(certif);
                    // Example: a certificate whose NotAfter is 10 days away fails the 15-day
                    // margin and is replaced, even though it is still valid today.
                    if (certif.NotAfter < DateTime.Now.AddDays(15) || crl.IsRevoked(x509Certif))
                    {
                        TraceSCOR.TraceCom("Le certificat AMO ou AMC a une date (bientôt) invalide ou est révoqué");
                        certif = LDAP.LDAP.getCertif(adresseLDAPCertif);
                        if(certif == null)
                            throw new ExceptionsSCOR(CodeErreurSCOR.ERR_CERTIF_INVALIDE);
                        // The old entry is removed only after the LDAP download succeeded, so a
                        // failed download leaves the store unchanged.
                        Magasin.deleteFromStoreWithName(nomCertif);
                        Magasin.addToStore(certif);
                    }
                }
            }
            catch (ExceptionsSCOR e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
            return certif;
        }

        /// <summary>
        /// Récupère la liste de révocation
        /// </summary>
        /// <param name="adresseLDAPCRL">Adresse LDAP</param>
        /// <param name="cheminCRL">Chemin du CRL</param>
        /// <returns>CRL matchant la requête</returns>
        private X509Crl recuperationCRL(string adresseLDAPCRL, string cheminCRL)
        {
            TraceSCOR.TraceCom("Récupération de la liste de révocation");
            X509Crl crl = null;
            try
            {
                // The CRL file in the OpenSSL folder acts as the cache, and its path is the one
                // later passed to OpenSSL.verifyPreparation.
                if (!File.Exists(cheminCRL))
                {
                    TraceSCOR.TraceCom("La CRL n'est pas présente dans le dossier openssl");
                    byte[] nouvelleCRL = LDAP.LDAP.getCRLByte(adresseLDAPCRL);
                    crl = Certificats.convertCRL(nouvelleCRL);
                    if (crl == null)
                        throw new ExceptionsSCOR(CodeErreurSCOR.ERR_LISTE_REVOCATION_INVALIDE);
                    // The bytes are written only after they parsed as a CRL, so an unreadable
                    // download never reaches the disk.
                    File.WriteAllBytes(cheminCRL, nouvelleCRL);
                }
                else
                {
                    X509Crl crlTmp = Certificats.convertCRL(File.ReadAllBytes(cheminCRL));
                    // Unlike the certificates, the CRL gets no margin: it is fetched again only
                    // once its NextUpdate date is already in the past.
                    if (crlTmp.NextUpdate.Value < DateTime.Now)
                    {
                        TraceSCOR.TraceCom("La CRL a une date invalide");
                        byte[] nouvelleCRL = LDAP.LDAP.getCRLByte(adresseLDAPCRL);
                        crl = Certificats.convertCRL(nouvelleCRL);
                        if (crl == null)
                            throw new ExceptionsSCOR(CodeErreurSCOR.ERR_LISTE_REVOCATION_INVALIDE);
                        File.WriteAllBytes(cheminCRL, nouvelleCRL);
                    }
                    else
                    {
                        crl = crlTmp;
                    }
                }
            }
            catch (ExceptionsSCOR e)
            {
                throw e;
            }
            catch(Exception e)
            {
                throw e;
            }
            return crl;
        }

        /// <summary>
        /// Récupère le certificat intermédiaire
        /// </summary>
        /// <param name="adresseLDAPInter">Adresse LDAP</param>
        /// <param name="nomInter">Nom du certificat</param>
        private void recuperationInter(string adresseLDAPInter, string nomInter)
        {
            TraceSCOR.TraceCom("Récupération du certificat intermédiaire");
            try
            {
                // Same cache rule as for the end certificate, with the 15-day margin but without a
                // revocation test.
                X509Certificate2 certif = Magasin.getCertificatWithName(nomInter);
                if (certif == null)
                {
                    TraceSCOR.TraceCom("Le certificat intermédiaire n'est pas présent dans le magasin");
                    // getInterEtRacine serves both the intermediate and the root; only the address
                    // passed differs.
                    certif = LDAP.LDAP.getInterEtRacine(adresseLDAPInter);
                    if (certif == null)
                        throw new ExceptionsSCOR(CodeErreurSCOR.ERR_CERTIF_INVALIDE);
                    Magasin.addToStore(certif);
                }
                else
                {
                    Org.BouncyCastle.X509.X509Certificate x509Certif = DotNetUtilities.FromX509Certificate(certif);
                    if (certif.NotAfter < DateTime.Now.AddDays(15))
                    {
                        TraceSCOR.TraceCom("Le certificat intermédiaire a une date (bientôt) invalide");
                        certif = LDAP.LDAP.getInterEtRacine(adresseLDAPInter);
                        if (certif == null)
                            throw new ExceptionsSCOR(CodeErreurSCOR.ERR_CERTIF_INVALIDE);
                        Magasin.deleteFromStoreWithName(nomInter);
                        Magasin.addToStore(certif);
                    }
                }
            }
            catch (ExceptionsSCOR e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Récupère le certificat racine
        /// </summary>
        /// <param name="adresseLDAPRacine">Adresse LDAP</param>
        /// <param name="nomRacine">Nom du certificat</param>
        private void recuperationRacine(string adresseLDAPRacine, string nomRacine)
        {
            TraceSCOR.TraceCom("Récupération du certificat racine");
            try
            {
                // Same logic as recuperationInter apart from the traces; the root is looked up by
                // the name derived from its own LDAP address.
                X509Certificate2 certif = Magasin.getCertificatWithName(nomRacine);
                if (certif == null)
                {
                    TraceSCOR.TraceCom("Le certificat racine n'est pas présent dans le magasin");
                    certif = LDAP.LDAP.getInterEtRacine(adresseLDAPRacine);
                    if(certif == null)
                        throw new ExceptionsSCOR(CodeErreurSCOR.ERR_CERTIF_INVALIDE);
                    Magasin.addToStore(certif);
                }
                else
                {
                    Org.BouncyCastle.X509.X509Certificate x509Certif = DotNetUtilities.FromX509Certificate(certif);
                    if (certif.NotAfter < DateTime.Now.AddDays(15))
                    {
                        TraceSCOR.TraceCom("Le certificat racine a une date (bientôt) invalide");
                        certif = LDAP.LDAP.getInterEtRacine(adresseLDAPRacine);
                        if (certif == null)
                            throw new ExceptionsSCOR(CodeErreurSCOR.ERR_CERTIF_INVALIDE);
                        Magasin.deleteFromStoreWithName(nomRacine);
                        Magasin.addToStore(certif);
                    }
                }
            }
            catch (ExceptionsSCOR e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Vérifie que le certificat AMO ou AMC est accepté par la chaine de confiance
        /// </summary>
        /// <param name="certif">Certificat de l'AMO ou l'AMC</param>
        /// <param name="crl">Liste de révocation</param>
        /// <param name="cheminDossierX509">Chemin vers le dossier OpenSSL du client</param>
        /// <param name="nomRacine">Nom du certificat racine</param>
        /// <param name="nomCRLEtInter">Nom du certificat intermédiaire et du CRL</param>
        /// <param name="cheminCRL">Chemin vers le fichier du CRL</param>
        /// <param name="nomCertif">Nom du certificat AMO ou AMC</param>
        private void verificationCertif(string cheminDossierX509, X509Certificate2 certif, X509Crl crl, string nomRacine, string nomCRLEtInter, string cheminCRL, string nomCertif)
        {
            TraceSCOR.TraceCom("Vérification du certificat AMO ou AMC");
            try
            {
                // The managed check against the CRL runs first, so OpenSSL is invoked only for a
                // certificate that passed it.
                if (!Certificats.isValid(certif, crl, nomCertif)) 
                    throw new ExceptionsSCOR(CodeErreurSCOR.ERR_CERTIF_INVALIDE);
                // Called before verifyCertif with the root name, the shared intermediate/CRL name
                // and the CRL file path.
                OpenSSL.OpenSSL.verifyPreparation(cheminDossierX509, nomRacine, nomCRLEtInter, cheminCRL);
                // cheminCertif is assigned only if both OpenSSL calls return without throwing.
                cheminCertif = OpenSSL.OpenSSL.verifyCertif(cheminDossierX509, nomCertif);
            }
            catch (ExceptionsSCOR e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
