/*
 * Picks the authentication and signing certificates of one health professional from the current
 * user's personal certificate store. The constructor walks the certificates valid at this moment
 * and keeps those whose issuer has country FR and one of the listed organisations and whose
 * subject contains the NIR from InfosAS. It then sorts each one by its key usage into
 * AuthCertificate or SignCertificate, and throws if either role stays empty, so a newly built
 * object holds both. ValidateCert builds a chain for one certificate and prints its first chain
 * status to the console.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using LibDMP.Trace_Exception;
using LibDMP.Tools;
using System.Security.Cryptography;
using LibDMP.DLL;
using System.Security.AccessControl;
using System.Security.Principal;

namespace LibDMP.Pkcs11
{
    public class Pkcs11
    {
        public X509Store x509Store
        {
            get;
            set;
        }
        public X509Certificate2 SignCertificate
        {
            get;
            set;
        }
        public X509Certificate2 AuthCertificate
        {
            get;
            set;
        }

        public Pkcs11(Entite InfosAS)
        {
            x509Store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            x509Store.Open(OpenFlags.ReadWrite);
            X509Certificate2Collection x509Certificate2Collection = x509Store.Certificates;
            // Only certificates valid now are kept; of several matches the last one enumerated
            // wins.
            X509Certificate2Collection x509Certificate2CollectionCertValide = x509Certificate2Collection.Find(X509FindType.FindByTimeValid, DateTime.Now, false);

            X509Certificate2Enumerator certCertificate2Enumerator = x509Certificate2CollectionCertValide.GetEnumerator();
            while (certCertificate2Enumerator.MoveNext())
            {
                X509Certificate2 certificat = certCertificate2Enumerator.Current;

                // Both start empty, so an issuer without C or O never passes the issuer check
                // below.
                string _C = "", _O = "";
                // Splitting on commas and on the '+' of multi-valued names turns "CN=X, O=TEST,
                // C=FR" into parts that give O=TEST and C=FR after trimming.
                string[] Issuer = certificat.Issuer.Split(new char[] { ',', '+' });

                foreach (string attribut in Issuer)
                {
                    string[] key_value = attribut.Trim().Split(new char[] { '=' });
                    // A part without exactly one '=' is skipped, so an attribute value that itself
                    // contains '=' is ignored.
                    if (key_value.Length == 2)
                    {
                        if (key_value[0].Equals("C")) //Country (FR = France)
                            _C = key_value[1];
                        if (key_value[0].Equals("O")) //Org (GIP-CPS = Prod, TEST = Preprod)
                            _O = key_value[1];
                    }
                }
                // Vérification si le certificat est bien issue de l'IGC Santé
                if (_C.Equals("FR") && (_O.Equals("GIP-CPS") || _O.Equals("TEST") || _O.Equals("ASIP-SANTE")))
                {
                    // Matches by plain substring of the subject, using the NIR property of
                    // InfosAS.
                    if (certificat.Subject.ToString().Contains(InfosAS.GetProp<string>("NIR")))
                    {
                        X509ExtensionEnumerator certX509ExtensionEnumerator = certificat.Extensions.GetEnumerator();
                        while (certX509ExtensionEnumerator.MoveNext())
                        {
                            X509Extension extension = certX509ExtensionEnumerator.Current;
                            // The key usage extension, recognised by its OID (2.5.29.15).
                            if (extension.Oid.Value == "2.5.29.15")
                            {
                                X509KeyUsageExtension keyUsage = (X509KeyUsageExtension)extension;
                                // The text lists the name of each flag that is set, so Contains
                                // tests one flag at a time.
                                string keyUsages = keyUsage.KeyUsages.ToString();
                                // DigitalSignature alone marks authentication; any NonRepudiation
                                // marks signing.
                                if (keyUsages.Contains("DigitalSignature"))
                                {
                                    if (keyUsages.Contains("NonRepudiation")) SignCertificate = certificat;
                                    else AuthCertificate = certificat;
                                }
                                if (keyUsages.Contains("NonRepudiation")) SignCertificate = certificat;
                            }
                        }
                    }
                }
            }

            // Both roles must be found, otherwise the card is rejected.
            if (AuthCertificate == null || SignCertificate == null) throw new ExceptionsDMP(CodeErreurDMP.UTIL_CARTE_INVALIDE);
        }

        private static void ValidateCert(X509Certificate2 cert)
        {
            X509Chain chain = new X509Chain();
            chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
            // In offline mode revocation is checked only against locally cached data, and the
            // whole chain is covered, not just the end certificate.
            chain.ChainPolicy.RevocationMode = X509RevocationMode.Offline;
            chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 0, 30); //30 seconds timeout
            chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
            chain.Build(cert);
            // Only the first status is printed, and a chain that reports no status prints nothing.
            if (chain.ChainStatus.Length > 0) Console.WriteLine(chain.ChainStatus[0].Status);
        }
    }
}
