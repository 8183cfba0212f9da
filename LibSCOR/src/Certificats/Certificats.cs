/*
 * Turns a DER-encoded CRL into a BouncyCastle X509Crl, pulls the lowercase cn value out of an LDAP
 * address, and checks a .NET certificate against several rules: fixed issuer CN and subject O
 * values, the current date, a CRL, and an address that must appear in the subject. isValid is the
 * main entry point. It parses the issuer for CN and the subject for O with the same split-and-scan
 * loop, converts the certificate to BouncyCastle form for the date and revocation checks, and
 * calls the private isCNValid and isOValid helpers. Its CRL argument is the kind convertCRL
 * produces, so CRL bytes go through convertCRL first. Every method writes a trace line before
 * doing its work.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using LibSCOR.Trace_Exception;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace LibSCOR.Certificats
{
    public static class Certificats
    {
        /// <summary>
        /// Accepted values: the O constants are compared with the subject's O and the CN constants
        /// with the issuer's CN, both as exact, case-sensitive matches.
        /// </summary>
        private const string O_TEST = "GIE-SESAM-VITALE-TEST";
        private const string CN_TEST = "AC-FACTURATION-TEST";
        private const string O_REEL = "GIE-SESAM-VITALE";
        private const string CN_REEL = "AC-FACTURATION";

        /// <summary>
        /// Convertit une CRL en byte[] en un format d'instance x509CRL
        /// </summary>
        /// <param name="tabCRL">.crl certificats révoqués en byte[]</param>
        /// <returns>Instance x509CRL</returns>
        public static X509Crl convertCRL(byte[] tabCRL)
        {
            TraceSCOR.TraceCom("Converti la CRL au format X509Crl");
            X509Crl crlConverti = null;
            try
            {
                // Only the first ASN.1 object in the bytes is read, and any trailing bytes are
                // ignored. A null array makes the MemoryStream constructor throw, and a first
                // object that is not a sequence makes the cast throw InvalidCastException; both
                // are rethrown to the caller by the catch blocks.
                Stream tampon = new MemoryStream(tabCRL);
                Asn1InputStream asn1Input = new Asn1InputStream(tampon);
                Asn1Sequence asn1Seq = (Asn1Sequence)asn1Input.ReadObject();
                CertificateList certList = CertificateList.GetInstance(asn1Seq);
                crlConverti = new X509Crl(certList);
            }
            catch (ExceptionsSCOR eSCOR)
            {
                throw eSCOR;
            }
            catch (Exception e)
            {
                throw e;
            } // try catch
            return crlConverti;
        } // convertCRL

        /// <summary>
        /// Récupère le nom d'un certificat ou d'une CRL en fonction de son adresse LDAP
        /// </summary>
        /// <param name="adresseLDAP">Adresse LDAP du vector</param>
        /// <returns>Le nom contenu à la fin du vecteur LDAP</returns>
        public static String getNom(String adresseLDAP)
        {
            TraceSCOR.TraceCom("Récupère le nom d'un certificat ou de la CRL");
            try
            {
                String[] tabSubject = adresseLDAP.Split(new Char[] { '/', ',' });
                foreach (String donnee in tabSubject)
                {
                    String[] elementsSubject = donnee.Trim().Split(new Char[] { '=' });
                    if (elementsSubject.Length == 2)
                    {
                        if (elementsSubject[0].Equals("cn"))
                        {
                            return elementsSubject[1];
                        } // if
                    } // if
                } // foreach
            }
            catch (ExceptionsSCOR eSCOR)
            {
                throw eSCOR;
            }
            catch (Exception e)
            {
                throw e;
            } // try catch

            // Reached when no piece has the key cn. A null address instead throws
            // NullReferenceException at the first Split and is rethrown.
            return null;
        } // getNom

        /// <summary>
        /// Vérifie si un certificat est valide en fonction des paramètres qui le composent.
        /// </summary>
        /// <param name="certifAVerifier">Le certificat en lui-même</param>
        /// <param name="crl">La liste des certificats révoqués du SCOR</param>
        /// <param name="adresse">L'adresse à vérifier (certificas RAC, INT, AMO ou AMC).</param>
        /// <returns>
        /// Retourne vrai si le certificat est valide sur les paramètres suivants
        /// - Son champ CN doit être "AC-FACTURATION" ou "AC-FACTURATION-TEST"
        /// - Sa période de validité doit correspondre à la date local de la machine sur laquelle l'application est exécutée
        /// - Vérifie que ce certificat n'appartienne pas à la liste de révocation
        /// - Son champ O doit contenir "GIE-SESAM-VITALE" ou "GIE-SESAM-VITALE-TEST"
        /// - Vérifie le champ subject du certificat si c'est un AMO ou un AMC (s'il s'agit d'un x500 il faut que l'adresse soit contenue dand le champ subject)
        /// - Vérifie le champ "Key Usage" si c'est un certificat client (AMO ow AMC)
        /// </returns>
        public static bool isValid(X509Certificate2 certifAVerifier, X509Crl crl, string adresse)
        {
            TraceSCOR.TraceCom("Valide un certificat à partir d'une CRL et de l'adresse du destinataire");
            // Despite the loop comment, the CN is taken from the issuer, not the subject, so this
            // checks who signed the certificate. The name is split on ',' and '+', and a quoted
            // value holding either character is cut like any other. The first "CN=" piece wins; if
            // none is found, valeur stays empty and isCNValid rejects it.
            String[] tabSubject = certifAVerifier.Issuer.Split(new Char[] { ',', '+' });
            String[] elementsSubject;
            String valeur = "";
            // balayage des données du subject à la réserche du CN
            foreach (string donnee in tabSubject)
            {
                elementsSubject = donnee.Trim().Split(new Char[] { '=' });
                if (elementsSubject.Length == 2)
                {
                    if (elementsSubject[0].Equals("CN"))
                    {
                        valeur = elementsSubject[1];
                        break;
                    } // if
                } // if
            } // foreach

            // Validation du CN
            if (!isCNValid(valeur))
            {
                return false;
            } // if

            // The BouncyCastle form is needed because the CRL's IsRevoked takes a BouncyCastle
            // certificate. The CN and O checks return false, but a certificate outside its
            // validity period and a revoked certificate each throw ExceptionsSCOR with its own
            // code, so callers must handle both a false result and these exceptions. A null crl
            // throws NullReferenceException.
            Org.BouncyCastle.X509.X509Certificate cert = Org.BouncyCastle.Security.DotNetUtilities.FromX509Certificate(certifAVerifier);
            // Validation de la date
            if (!cert.IsValidNow)
            {
                throw new ExceptionsSCOR(CodeErreurSCOR.ERR_CERTIF_PERIME);
            }
            // Si le certificat est révoqué par la CRL
            if (crl.IsRevoked(cert))
            {
                throw new ExceptionsSCOR(CodeErreurSCOR.ERR_CERTIF_REVOQUE);
            }

            // On récupère la valeur de 'O'
            tabSubject = certifAVerifier.Subject.Split(new Char[] { ',', '+' });

            // The O is read from the subject with the same parsing as the CN. valeur is reset
            // first so a stale issuer CN is not reused, and a subject without O fails isOValid.
            valeur = "";
            // balayage des données du subject à la réserche du O
            foreach (string donnee in tabSubject)
            {
                elementsSubject = donnee.Trim().Split(new Char[] { '=' });
                if (elementsSubject.Length == 2)
                {
                    if (elementsSubject[0].Equals("O"))
                    {
                        valeur = elementsSubject[1];
                        break;
                    } // if
                } // if
            } // foreach

            // Validation du O
            if (!isOValid(valeur))
            {
                return false;
            }

            // Vérification si c'est un AMO ou un AMC un certificat client
            if (certifAVerifier.Subject.ToString().Contains(adresse))
            {
                X509ExtensionEnumerator extEnum = certifAVerifier.Extensions.GetEnumerator();
                while (extEnum.MoveNext())
                {
                    System.Security.Cryptography.X509Certificates.X509Extension ext = extEnum.Current;
                    if (ext.Oid.Value == "2.5.29.15")
                    {
                        X509KeyUsageExtension keyUsage = (X509KeyUsageExtension)ext;
                        String usages = keyUsage.KeyUsages.ToString();
                        // KeyUsages.ToString() lists the set flags by name, for example
                        // "KeyEncipherment, NonRepudiation, DigitalSignature", which passes. The
                        // test returns false unless DigitalSignature, NonRepudiation and
                        // KeyEncipherment are all present, so a certificate with only
                        // DigitalSignature and KeyEncipherment is rejected.
                        if (!(usages.Contains("DigitalSignature") && usages.Contains("NonRepudiation")) || !usages.Contains("KeyEncipherment"))
                        {
                            return false;
                        } // if
                    } // if
                } // while
            }
            else
            {
                // A subject that does not contain adresse is rejected without looking at its key
                // usage.
                return false;
            } // if
            return true;
        } // isValid

        /// <summary>
        /// Valide le CN (Common Name) d'un certificat
        /// </summary>
        private static bool isCNValid(String CN)
        {
            TraceSCOR.TraceCom("Valide le CN (Common Name) d'un certificat");
            // The empty string that isValid passes when no CN was found matches neither constant
            // and returns false. A null argument would throw NullReferenceException.
            if (CN.Equals(CN_REEL) || CN.Equals(CN_TEST))
            {
                return true;
            } // if
            return false;
        } // isCNValid
        /// <summary>
        /// Valide la date de validité d'un certificat
        /// </summary>
        private static bool isDateValid(Org.BouncyCastle.X509.X509Certificate certifAVerifier)
        {
            TraceSCOR.TraceCom("Valide la date de validité d'un certificat");
            // Local time is compared with the NotBefore and NotAfter values returned by
            // BouncyCastle. Both bounds are inclusive, so a time exactly equal to either one still
            // counts as valid.
            DateTime current = DateTime.Now;
            DateTime caDebut = certifAVerifier.NotBefore;
            DateTime caFin = certifAVerifier.NotAfter;
            // Si la date actuelle n'est pas comprise dans les dates de validité du certificat
            if (current < caDebut || current > caFin)
            {
                // On retourne faux (sans lancer d'exception)
                // car cela peut indiquer par exemple un changement de hash des AC Racine/Intermediaire.
                return false;
            }
            else
            {
                return true;
            }
        } // isDateValid
        /// <summary>
        /// Valider le O (Organization) d'un certificat
        /// </summary>
        private static bool isOValid(String O)
        {
            TraceSCOR.TraceCom("Valider le O (Organization) d'un certificat");
            // Same exact, case-sensitive test as isCNValid, but applied to the subject's O.
            if (O.Equals(O_REEL) || O.Equals(O_TEST))
            {
                return true;
            } // if
            return false;
        } // isOValid
    } // Certificats
} // Certificats
