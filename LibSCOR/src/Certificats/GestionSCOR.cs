/*
 * Gestion du SCOR
 * Récupération du certificat et de la CRL pour opérations de SCOR
*/

using System;

using Org.BouncyCastle.Security;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Asn1.Ocsp;
using Org.BouncyCastle.Asn1.X509;

using LibSCOR.LDAP;
using LibSCOR.Tools;
using LibSCOR.Trace_Exception;

namespace LibSCOR.Certificats
{
    /// <summary>
    /// Gets the AMO or AMC certificate and the CRL needed for SCOR operations, then checks the
    /// certificate. The constructor loads the CRL from LDAP first. It then looks for the
    /// certificate in the local store by name. If it is not there, it takes it from LDAP and adds
    /// it to the store. Last, it validates the result with Certificats.isValid. Both fields are set
    /// only during construction, and any failure leaves the constructor as an exception.
    /// </summary>
    public class GestionSCOR
    {
        /// <summary>
        /// Filled by recuperationCertif, from the store or from LDAP; it is never null once the
        /// constructor returns.
        /// </summary>
        private X509Certificate2 certif;           //Le certificat X509 de l'AMC ou AMO
        private X509Crl crl;                       //La CRL

        /// <summary>
        /// Order matters: the CRL must be loaded before recuperationCertif, which dereferences crl
        /// when the certificate comes from the store, and verification runs last on whichever
        /// certificate ended up in certif.
        /// </summary>
        public GestionSCOR(string adresseLDAPCertif, string adresseLDAPCRL, string nomCertif)
        {
            TraceSCOR.TraceCom("Gestion du SCOR");

            try
            {
                //On récupère la CRL
                crl = LDAP.LDAP.getCRL(adresseLDAPCRL);
                
                //On récupère le certificat AMO et AMC
                recuperationCertif(adresseLDAPCertif, nomCertif);

                //On vérifie la validité du certificat
                verificationCertif(nomCertif);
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

        private void recuperationCertif(string adresseLDAPCertif, string nomCertif)
        {
            TraceSCOR.TraceCom("Récupération du certificat AMO ou AMC");

            try
            {
                // A null result means no store entry under nomCertif and sends control to the LDAP
                // fallback.
                certif = Magasin.getCertificatWithName(nomCertif);

                //Si le certificat n'a pas été trouvé on le recupère sur le LDAP
                if (certif == null)
                {
                    TraceSCOR.TraceCom("Le certificat AMO ou AMC n'est pas présent dans le magasin");
                    
                    certif = LibSCOR.LDAP.LDAP.getCertif(adresseLDAPCertif);

                    // A missing LDAP certificate and a failed validation both raise
                    // ERR_CERTIF_INVALIDE, so callers cannot tell them apart by code.
                    if (certif == null)
                        throw new ExceptionsSCOR(CodeErreurSCOR.ERR_CERTIF_INVALIDE);

                    Magasin.addToStore(certif);
                }
                //Si le certificat a une date inférieure à maintenant ou est révoqué, on le recupère sur le LDAP
                else
                {
                    //On récupère le certificat au format BouncyCastle
                    Org.BouncyCastle.X509.X509Certificate certificatBC = Org.BouncyCastle.Security.DotNetUtilities.FromX509Certificate(certif);

                    //Si date = invalide ou revoque
                    if (certif.NotAfter < DateTime.Now.AddDays(15) || crl.IsRevoked(certificatBC))
                    {
                        // The 15-day margin replaces a copy before it actually expires: with
                        // NotAfter ten days away, NotAfter < now + 15 days holds and LDAP is
                        // queried again.
                        TraceSCOR.TraceCom("Le certificat AMO ou AMC a une date (bientôt) invalide ou est révoqué");

                        // The LDAP copy is not rechecked here against the margin or the CRL; only
                        // verificationCertif judges it.
                        certif = LibSCOR.LDAP.LDAP.getCertif(adresseLDAPCertif);

                        if (certif == null)
                            throw new ExceptionsSCOR(CodeErreurSCOR.ERR_CERTIF_INVALIDE);

                        //On supprime puis on rajoute le certificat au magasin        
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
        }

        private void verificationCertif(string nomCertif)
        {
            TraceSCOR.TraceCom("Vérification du certificat AMO ou AMC");

            try
            {
                // Applies to the final certificate whatever its source, using the same CRL loaded
                // in the constructor.
                if (!Certificats.isValid(certif, crl, nomCertif))
                    throw new ExceptionsSCOR(CodeErreurSCOR.ERR_CERTIF_INVALIDE);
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
