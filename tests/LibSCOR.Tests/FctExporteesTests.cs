/*
 * Calls LibSCOR's exported functions the way a native host would, against an LDAP directory and
 * PKI provided by the Annuaire fixture. xUnit builds a new instance for each test. The constructor
 * empties the certificate store and creates a private folder, x509, for both the OpenSSL path and
 * the output files. Results come back in the unmanaged 2000-byte buffer buf, which Dispose frees.
 * Ent and Scor build entities through SCOR_AllouerEntite and SCOR_SetProp. Encrypted files are
 * checked by decrypting them with the openssl command line and the PKI's private key.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using LibSCOR.Certificats;
using LibSCOR.DLL;
using LibSCOR.Tools;
using LibSCOR.Trace_Exception;
using Xunit;

namespace LibSCOR.Tests
{
    /// <summary>
    /// The host's calls to LibSCOR.DLL.FctExportees, against the test PKI served by slapd.
    /// </summary>
    public class FctExporteesTests : IClassFixture<Annuaire>, IDisposable
    {
        const CodeErreurSCOR SUCCES = CodeErreurSCOR.SUCCES;
        readonly Annuaire a;
        readonly string x509;
        /// <summary>
        /// The buffer is allocated once per test instance, and every call passes a size of 2000 or
        /// less so it stays within bounds.
        /// </summary>
        readonly IntPtr buf = Marshal.AllocHGlobal(2000);

        public FctExporteesTests(Annuaire annuaire)
        {
            a = annuaire;
            // Each test starts with an empty store and an OpenSSL folder of its own.
            var store = new X509Store("Evrovik-SCOR", StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            // The certificates are copied into a new collection before removal, so the store is
            // not changed while it is being enumerated.
            foreach (X509Certificate2 c in new X509Certificate2Collection(store.Certificates)) store.Remove(c);
            store.Close();
            // The GUID-named folder keeps each test's encrypted files, CRLs and the copied openssl
            // apart from other tests'.
            x509 = Path.Combine(a.Dossier, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(x509);
        }

        public void Dispose() { Marshal.FreeHGlobal(buf); }

        // The host reads its buffers in the ANSI code page 1252.
        string Lire()
        {
            // The length is found by scanning up to the NUL terminator. Values with accented
            // characters are read this way, because PtrToStringAnsi is only used in this file for
            // values that are pure ASCII.
            int n = 0;
            while (Marshal.ReadByte(buf, n) != 0) n++;
            byte[] octets = new byte[n];
            Marshal.Copy(buf, octets, 0, n);
            return Encoding.GetEncoding(1252).GetString(octets);
        }

        static Entite Ent(params string[] clesValeurs)
        {
            Entite e;
            Assert.Equal(SUCCES, FctExportees.SCOR_AllouerEntite(out e));
            // Arguments come in key and value pairs. An odd count makes clesValeurs[i + 1] throw
            // IndexOutOfRangeException.
            for (int i = 0; i < clesValeurs.Length; i += 2)
                Assert.Equal(SUCCES, FctExportees.SCOR_SetProp(e, clesValeurs[i], clesValeurs[i + 1]));
            return e;
        }

        /// <summary>
        /// The recipient's certificate address and the CRL address of the issuing authority both
        /// point into the test directory. "chemin_openssl" is the test's own folder.
        /// </summary>
        Entite Scor(string cn) { return Ent("ldap_amo", a.Adresse(cn), "crl_amo", a.Adresse("AC-FACTURATION-TEST"), "email_amo", cn, "chemin_openssl", x509); }

        // Writes the files to encrypt; the list gives nb and fichier1..n.
        Entite Fichiers(params string[] noms)
        {
            // "nb" holds the count, and the files go in "fichier1" up to "fichierN", numbered from
            // 1. For two names, that is nb=2, fichier1 and fichier2.
            Entite e = Ent("nb", noms.Length.ToString());
            for (int i = 0; i < noms.Length; i++)
            {
                File.WriteAllText(Path.Combine(x509, noms[i]), "contenu de " + noms[i]);
                FctExportees.SCOR_SetProp(e, "fichier" + (i + 1), Path.Combine(x509, noms[i]));
            }
            return e;
        }

        void Dechiffre(string chiffre, string original, string cn)
        {
            // The DER CMS file is decrypted with the recipient's key and certificate from the PKI.
            // The output must equal the text Fichiers wrote.
            Assert.Equal("contenu de " + original, Annuaire.Lancer("openssl", "cms", "-decrypt", "-inform", "DER",
                "-in", Path.Combine(x509, chiffre), "-inkey", a.Pki(cn + ".key"), "-recip", a.Pki(cn + ".pem")));
        }

        string Empreinte(string cn)
        {
            // The PEM markers are removed and the lines joined, and the base64 is decoded into a
            // certificate for its thumbprint. This assumes each PEM file holds exactly one
            // certificate.
            return new X509Certificate2(Convert.FromBase64String(string.Concat(File.ReadAllLines(a.Pki(cn + ".pem"))).Replace("-----BEGIN CERTIFICATE-----", "").Replace("-----END CERTIFICATE-----", ""))).Thumbprint;
        }

        [Fact]
        public void AjouterX509DepuisFichier_StoresTheSignersCertificateAndReportsTheAddresses()
        {
            Assert.Equal(SUCCES, FctExportees.SCOR_AjouterX509DepuisFichier(x509, "AMO-TEST", Path.Combine(a.Dossier, "email.eml"), buf, 2000));
            // The output buffer lists the directory address of the signer's certificate and the
            // CRL address, one prefixed line each, with each line ending in "\n".
            Assert.Equal("SCORX509LDAP:" + a.Adresse("AMO-TEST") + "\nSCORX509CRL:" + a.Adresse("AC-FACTURATION-TEST") + "\n", Marshal.PtrToStringAnsi(buf));
            Assert.Equal(Empreinte("AMO-TEST"), Magasin.getCertificatWithName("AMO-TEST").Thumbprint);
            // The only file left in the folder is msg.txt.
            Assert.Equal(new[] { Path.Combine(x509, "msg.txt") }, Directory.GetFiles(x509));
        }

        [Fact]
        public void ScorChiffrer_FetchesCertificateAndCrlAndEncryptsEachFile_SansVerifierUsesTheStore()
        {
            // Each input keeps its base name and gets ".pkcs7" by default, so a.txt becomes
            // a.pkcs7.
            Assert.Equal(SUCCES, FctExportees.SCOR_Chiffrer(Scor("AMO-TEST"), Fichiers("a.txt", "b.xml")));
            Dechiffre("a.pkcs7", "a.txt", "AMO-TEST");
            Dechiffre("b.pkcs7", "b.xml", "AMO-TEST");
            Assert.Equal(Empreinte("AMO-TEST"), Magasin.getCertificatWithName("AMO-TEST").Thumbprint);

            Entite fichiers = Fichiers("c.txt");
            // The "extension" key replaces the default, so c.txt is written as c.p7m.
            FctExportees.SCOR_SetProp(fichiers, "extension", ".p7m");
            Assert.Equal(SUCCES, FctExportees.SCOR_ChiffrerSansVerifierX509(Ent("email_amo", "AMO-TEST", "chemin_openssl", x509), fichiers));
            Dechiffre("c.p7m", "c.txt", "AMO-TEST");
            // The no-verification path takes the certificate from the store, so no AMO-TEST file
            // is ever fetched into the folder.
            Assert.Empty(Directory.GetFiles(x509, "AMO-TEST.*"));
        }

        [Theory]
        [InlineData("AMO-REVOQUE", CodeErreurSCOR.ERR_CERTIF_REVOQUE)]
        [InlineData("AMO-PERIME", CodeErreurSCOR.ERR_CERTIF_PERIME)]
        [InlineData("AMC-SANS-CHIFFREMENT", CodeErreurSCOR.ERR_CERTIF_INVALIDE)]
        public void ScorChiffrer_RefusesARevokedExpiredOrNonEnciphermentCertificate(string cn, CodeErreurSCOR code)
        {
            Assert.Equal(code, FctExportees.SCOR_Chiffrer(Scor(cn), Fichiers("a.txt")));
            // When a certificate is refused, no encrypted output must be written.
            Assert.False(File.Exists(Path.Combine(x509, "a.pkcs7")));
        }

        [Fact]
        public void ScorChiffrer_LdapServerNotReachable()
        {
            Entite adresses = Scor("AMO-TEST");
            // A CRL address on a free local port gives a refused connection, which must be
            // reported as ERR_CONNEXION_SERVEUR.
            FctExportees.SCOR_SetProp(adresses, "crl_amo", "LDAP://127.0.0.1:" + Annuaire.PortLibre() + "/cn=AC-FACTURATION-TEST," + Annuaire.O);
            Assert.Equal(CodeErreurSCOR.ERR_CONNEXION_SERVEUR, FctExportees.SCOR_Chiffrer(adresses, Fichiers("a.txt")));
        }

        [Fact]
        public void NirChiffrer_VerifiesTheChainFromLdapAndEncrypts_SansVerifierUsesTheStore()
        {
            Entite adresses = Ent("ldap", a.Adresse("AMO-TEST"), "crl_et_inter", a.Adresse("AC-FACTURATION-TEST"),
                "racine", a.Adresse("AC-RACINE-TEST"), "chemin_openssl", x509);
            Assert.Equal(SUCCES, FctExportees.NIR_Chiffrer(adresses, Fichiers("nir.txt")));
            Dechiffre("nir.pkcs7", "nir.txt", "AMO-TEST");
            Assert.NotNull(Magasin.getCertificatWithName("AC-RACINE-TEST"));
            Assert.NotNull(Magasin.getCertificatWithName("AC-FACTURATION-TEST"));
            // The verified chain leaves the root and the intermediate in the store, and the CRL
            // saved as a .crl file in the folder.
            Assert.True(File.Exists(Path.Combine(x509, "AC-FACTURATION-TEST.crl")));

            Assert.Equal(SUCCES, FctExportees.NIR_ChiffrerSansVerifierX509(Ent("email", "AMO-TEST", "chemin_openssl", x509), Fichiers("nir2.txt")));
            Dechiffre("nir2.pkcs7", "nir2.txt", "AMO-TEST");

            // The directory reads (certificate, CRL, intermediate, root) leave no connection open.
            Assert.DoesNotContain(File.ReadAllLines("/proc/net/tcp"), l => l.Contains(":" + a.Port.ToString("X4") + " 01 "));
        }

        [Fact]
        public void NirChiffrer_RefusesARevokedCertificate()
        {
            Entite adresses = Ent("ldap", a.Adresse("AMO-REVOQUE"), "crl_et_inter", a.Adresse("AC-FACTURATION-TEST"),
                "racine", a.Adresse("AC-RACINE-TEST"), "chemin_openssl", x509);
            Assert.Equal(CodeErreurSCOR.ERR_CERTIF_REVOQUE, FctExportees.NIR_Chiffrer(adresses, Fichiers("nir.txt")));
        }

        [Fact]
        public void NirMettreAJourX509_ReplacesTheStoredCertificateFromLdap()
        {
            for (int i = 0; i < 2; i++)
                Assert.Equal(SUCCES, FctExportees.NIR_MettreAJourX509("AMO-TEST", a.Adresse("AMO-TEST")));
            var store = new X509Store("Evrovik-SCOR", StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            Assert.Equal(Empreinte("AMO-TEST"), ((X509Certificate2)Assert.Single(store.Certificates)).Thumbprint);
            store.Close();
        }

        [Fact]
        public void Magasin_FindsExportsAndDeletesACertificateWhoseCnHoldsCommasEqualsAndPlus()
        {
            // The CN holds "+", "=" and commas, so lookup, export and deletion by name must cope
            // with these special characters.
            string cn = "cn=AMC-TEST+ou=SCOR," + Annuaire.O, cer = Path.Combine(x509, "amc.cer");
            // openssl's -subj gives "+" a special meaning, so it is escaped to keep it inside the
            // CN value.
            Annuaire.Lancer("openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-keyout", Path.Combine(x509, "amc.key"),
                "-subj", "/O=GIE-SESAM-VITALE-TEST/CN=" + cn.Replace("+", "\\+"), "-outform", "DER", "-out", cer);
            Magasin.addToStore(new X509Certificate2(cer));
            Assert.NotNull(Magasin.getCertificatWithName(cn));
            Assert.True(File.Exists(Magasin.extraitCert(cn, x509)));
            Magasin.deleteFromStoreWithName(cn);
            Assert.Null(Magasin.getCertificatWithName(cn));
        }

        [Fact]
        public void Openssl_TakenFromCheminOpensslElseFromPath_NoneFound()
        {
            // This first call puts the certificate in the store, because the no-verification calls
            // below read it from there.
            Assert.Equal(SUCCES, FctExportees.NIR_MettreAJourX509("AMO-TEST", a.Adresse("AMO-TEST")));
            string path = Environment.GetEnvironmentVariable("PATH");
            string dossierVide = Path.Combine(x509, "vide");
            Directory.CreateDirectory(dossierVide);
            try
            {
                Environment.SetEnvironmentVariable("PATH", dossierVide);
                // With PATH set to an empty folder and no openssl in "chemin_openssl", the library
                // must report ERR_OPENSSL_EXE_INTROUVABLE.
                Assert.Equal(CodeErreurSCOR.ERR_OPENSSL_EXE_INTROUVABLE,
                    FctExportees.SCOR_ChiffrerSansVerifierX509(Ent("email_amo", "AMO-TEST", "chemin_openssl", x509), Fichiers("a.txt")));
                // An executable copy placed in "chemin_openssl" must be used even though PATH
                // still points to the empty folder.
                File.Copy("/usr/bin/openssl", Path.Combine(x509, "openssl"));
                Annuaire.Lancer("/bin/chmod", "+x", Path.Combine(x509, "openssl"));
                Assert.Equal(SUCCES, FctExportees.SCOR_ChiffrerSansVerifierX509(Ent("email_amo", "AMO-TEST", "chemin_openssl", x509), Fichiers("a.txt")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
            // Dechiffre calls "openssl" by name, so it only runs after PATH has been restored.
            Dechiffre("a.pkcs7", "a.txt", "AMO-TEST");
        }

        [Fact]
        public void Handles_SetGetListDumpAndFree()
        {
            Entite e = Ent("Nom", "Dupont"), sous = Ent("x", "1");
            // A nested entity is stored as a handle. SCOR_GetPropHandle reports it as one and
            // writes a non-empty value to the buffer, while a plain string reports false.
            Assert.Equal(SUCCES, FctExportees.SCOR_SetPropHandle(e, "sous", sous));
            // Keys are case-insensitive: "Nom" is stored, "NOM" finds it, and the list and dump
            // show it as "nom".
            Assert.Equal(SUCCES, FctExportees.SCOR_GetProp(e, "NOM", buf, 2000));
            Assert.Equal("Dupont", Marshal.PtrToStringAnsi(buf));
            Assert.Equal(CodeErreurSCOR.ERR_PROP_INTROUVABLE, FctExportees.SCOR_GetProp(e, "absent", buf, 2000));
            Assert.Equal(SUCCES, FctExportees.SCOR_GetPropDefaut(e, "absent", buf, 2000, "defaut"));
            Assert.Equal("defaut", Marshal.PtrToStringAnsi(buf));
            bool estUnHandle;
            Assert.Equal(SUCCES, FctExportees.SCOR_GetPropHandle(e, "sous", buf, 2000, out estUnHandle));
            Assert.True(estUnHandle);
            Assert.NotEqual("", Marshal.PtrToStringAnsi(buf));
            Assert.Equal(SUCCES, FctExportees.SCOR_GetPropHandle(e, "nom", buf, 2000, out estUnHandle));
            Assert.False(estUnHandle);
            int taille = 2000;
            Assert.Equal(SUCCES, FctExportees.SCOR_LstProp(e, buf, ref taille));
            // The list is the keys joined by ";" in the order they were set.
            Assert.Equal("nom;sous", Marshal.PtrToStringAnsi(buf));
            taille = 2000;
            Assert.Equal(SUCCES, FctExportees.SCOR_DumpEntite(e, buf, ref taille));
            // The dump writes "# key = value" lines. A handle is written as "key =>" followed by
            // its entity's lines, each indented by a tab.
            Assert.Equal("# nom = Dupont\n# sous =>\n\t# x = 1\n", Marshal.PtrToStringAnsi(buf));
            Assert.Equal(SUCCES, FctExportees.SCOR_LibererEntite(e, true));
        }

        [Fact]
        public void BufferTooSmall_GivesTheSizeNeeded()
        {
            Entite e = Ent("nom", "Dupont", "prenom", "Jean");
            int taille = 5;
            Assert.Equal(CodeErreurSCOR.ERR_BUFFER_TROP_PETIT, FctExportees.SCOR_LstProp(e, buf, ref taille));
            // On ERR_BUFFER_TROP_PETIT, taille returns the size needed, including the NUL. For
            // example, "nom;prenom" is 10 characters, so 11.
            Assert.Equal("nom;prenom".Length + 1, taille);
            taille = 5;
            Assert.Equal(CodeErreurSCOR.ERR_BUFFER_TROP_PETIT, FctExportees.SCOR_DumpEntite(e, buf, ref taille));
            Assert.Equal("# nom = Dupont\n# prenom = Jean\n".Length + 1, taille);

            // An accented value: the size given is enough for the second call
            e = Ent("nom", "Mutuelle Dauphiné à Évian");
            taille = 5;
            Assert.Equal(CodeErreurSCOR.ERR_BUFFER_TROP_PETIT, FctExportees.SCOR_DumpEntite(e, buf, ref taille));
            // The size returned after the first failure must be enough for the second call. The
            // accented text is written as single-byte 1252 characters, which Lire decodes.
            Assert.Equal(SUCCES, FctExportees.SCOR_DumpEntite(e, buf, ref taille));
            Assert.Equal("# nom = Mutuelle Dauphiné à Évian\n", Lire());
            // A 3-byte buffer is too small for the version string, which holds more characters
            // than that.
            Assert.Equal(CodeErreurSCOR.ERR_BUFFER_TROP_PETIT, FctExportees.SCOR_GetVersionDLL(buf, 3));
        }

        [Fact]
        public void VersionAndErrorLabels()
        {
            Assert.Equal(SUCCES, FctExportees.SCOR_GetVersionDLL(buf, 2000));
            // The version returned is exactly the version of the LibSCOR assembly.
            Assert.Equal(typeof(FctExportees).Assembly.GetName().Version.ToString(), Marshal.PtrToStringAnsi(buf));
            Assert.Equal(SUCCES, FctExportees.SCOR_GetLibelleErreur((short)CodeErreurSCOR.ERR_CERTIF_REVOQUE, buf, 2000));
            Assert.Equal("Le certificat est révoqué.", Lire());
            // An unknown code such as -999 still succeeds, and returns the generic label.
            Assert.Equal(SUCCES, FctExportees.SCOR_GetLibelleErreur(-999, buf, 2000));
            Assert.Equal("Erreur inconnue.", Marshal.PtrToStringAnsi(buf));
        }
    }
}
