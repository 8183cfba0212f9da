/*
 * Exercises the card library through its two wrappers. The tests expect the CPS_EX members to
 * throw ExceptionCPS on failure, while the CPS members return a CodeErreurCPS that the test checks
 * itself. Every fact opens a Session, which opens a card session and then recycles the holder code
 * with the unblocking code, so a fact that changed the code starts the next one from Code again.
 * The helpers deal with the pointer-style interop: each buffer goes by ref to its first byte, its
 * capacity goes in a ushort that the call rewrites to the length written, and the result is cut to
 * that length.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using LibCPS;
using Xunit;

namespace LibCPS.Tests
{
    /// <summary>
    /// The card jobs through CPS_EX and CPS against the stand-in of stubs/cpsw32 (its build.sh puts
    /// libcpsw32.so beside LibCPS.dll). Each test opens its own session, which first gives the test
    /// card back its holder code with the unblocking code, so no test depends on another.
    /// </summary>
    public class CarteTests
    {
        /// <summary>
        /// The resource and application names are passed to every session opening and session test.
        /// Code is the holder code that each Session restores, and SuperCode is the unblocking code
        /// used to restore it.
        /// </summary>
        const string Ressource = "LECTEUR", Appli = "LibCPS.Tests", Code = "1234", SuperCode = "12345678";

        /// <summary>
        /// Holds one card session for a using block: the constructor opens it and resets the holder
        /// code, and Dispose closes it. The fields are public so the interop calls can take them by
        /// ref and update the status and card state in place.
        /// </summary>
        sealed class Session : IDisposable
        {
            public ushort Num;
            public CPS_StatusService S;
            public EtatCarte Etat;

            public Session()
            {
                // The out byte is required by the signature and is not read.
                CPS_EX.CPS_OuvertureSession(Ressource, Appli, ref S, out Num, out byte fu);
                byte[] super = Ascii(SuperCode), code = Ascii(Code);
                // The codes go by ref to their first byte with no length. The recycle result is
                // not checked, so a session opens the same way whatever state the previous fact
                // left the code in.
                CPS.CPS_RecycleCodePorteur(Num, ref super[0], ref code[0], ref S, out Etat);
            }

            public void Dispose()
            {
                // Closing goes through CPS, which returns a code rather than throwing, so Dispose
                // does not throw over a failed close.
                CPS.CPS_FermetureSession(Num, ref S);
            }
        }

        /// <summary>
        /// The shape of every compute call below: input length and first byte, then result capacity
        /// in and written length out, then the first byte of the result. Each lambda captures the
        /// session number, status and state.
        /// </summary>
        delegate CodeErreurCPS Calcul(ushort lg, ref byte donnees, ref ushort lgResultat, ref byte resultat);

        static byte[] Ascii(string s) => Encoding.ASCII.GetBytes(s);

        /// <summary>
        /// Fixed-size char fields are padded with NUL, so trailing zeros are cut before comparing.
        /// </summary>
        static string Texte(char[] champ) => new string(champ).TrimEnd('\0');

        /// <summary>
        /// Asserts that the call throws ExceptionCPS with the expected code and returns the
        /// exception so the caller can also check its message.
        /// </summary>
        static ExceptionCPS Echec(CodeErreurCPS attendu, Action appel)
        {
            var e = Assert.Throws<ExceptionCPS>(appel);
            Assert.Equal(attendu, e.CodeErreur);
            return e;
        }

        /// <summary>
        /// lg goes in as 512 and comes back as the length written; if the card writes 128 bytes, lg
        /// becomes 128 and only those bytes are returned. A non-OK code fails the assertion. Empty
        /// input would fail at donnees[0].
        /// </summary>
        static byte[] Calculer(byte[] donnees, Calcul calcul)
        {
            var resultat = new byte[512];
            ushort lg = (ushort)resultat.Length;
            Assert.Equal(CodeErreurCPS.OK, calcul((ushort)donnees.Length, ref donnees[0], ref lg, ref resultat[0]));
            return resultat.Take(lg).ToArray();
        }

        /// <summary>
        /// Flips the low bit of the first byte of a copy, so the tampered data differs by one bit
        /// and the original stays intact for the next check.
        /// </summary>
        static byte[] Altere(byte[] donnees)
        {
            var copie = (byte[])donnees.Clone();
            copie[0] ^= 1;
            return copie;
        }

        /// <summary>
        /// A 4096-byte buffer is trimmed to the lg bytes written; the code is not checked because
        /// CPS_EX throws on failure.
        /// </summary>
        static byte[] Certificat(Session s)
        {
            var cert = new byte[4096];
            ushort lg = (ushort)cert.Length;
            CPS_EX.CPS_LectureX509(s.Num, 1, ref lg, ref cert[0], ref s.S, out s.Etat);
            return cert.Take(lg).ToArray();
        }

        /// <summary>VerifAuthen or VerifSign with the card's certificate; gives the kind and the bound card data.</summary>
        static CodeErreurCPS Verifier(Session s, bool signature, byte[] cert, byte[] donnees, byte[] resultat, out ushort type, out string interne)
        {
            // t starts at 99, a kind no case expects, so a call that leaves it unchanged fails the
            // comparison. lg is the 64-byte capacity for the bound card data and comes back as its
            // length.
            ushort t = 99, lg = 64;
            var tampon = new byte[64];
            var code = signature
                ? CPS.CPS_VerifSign(s.Num, (ushort)cert.Length, ref cert[0], (ushort)donnees.Length, ref donnees[0],
                                    (ushort)resultat.Length, ref resultat[0], ref t, ref lg, ref tampon[0], ref s.S)
                : CPS.CPS_VerifAuthen(s.Num, (ushort)cert.Length, ref cert[0], (ushort)donnees.Length, ref donnees[0],
                                      (ushort)resultat.Length, ref resultat[0], ref t, ref lg, ref tampon[0], ref s.S);
            type = t;
            // The bound data is decoded as ASCII only when the verification succeeded; otherwise
            // interne is null.
            interne = code == CodeErreurCPS.OK ? Encoding.ASCII.GetString(tampon, 0, lg) : null;
            return code;
        }

        [Fact]
        public void SessionAndCardLifeCycle()
        {
            using (var s = new Session())
            {
                // The test expects the opening to give a nonzero session number.
                Assert.NotEqual(0, s.Num);
                CPS_EX.CPS_TestSession(s.Num, ref s.S, Ressource, Appli);
                // The status records which API ran last, so after CPS_TestSession its NumAPI names
                // that call.
                Assert.Equal(NumAPI.CPS_TESTSESSION, s.S.NumAPI);

                var atr = new byte[32];
                ushort lgAtr = (ushort)atr.Length;
                // Unlike TestPresenceCarte, IntroductionCarte takes the ATR array itself. lgAtr
                // goes in as 32 and must come back between 2 and 31, with 0x3B as the first byte.
                CPS_EX.CPS_IntroductionCarte(s.Num, 5, ref s.S, out s.Etat, ref lgAtr, atr);
                Assert.Equal(EtatCarte.ETAT_INSERTION, s.Etat);
                Assert.Contains("StatusCarte        : 9000", s.S.ToString());
                Assert.InRange(lgAtr, 2, 31);
                Assert.Equal(0x3B, atr[0]);

                var atr2 = new byte[32];
                ushort lgAtr2 = (ushort)atr2.Length;
                CPS_EX.CPS_TestPresenceCarte(s.Num, 0, ref s.S, out s.Etat, ref lgAtr2, ref atr2[0]);
                // The presence test gives the same ATR again, compared only over the lengths each
                // call reported.
                Assert.Equal(atr.Take(lgAtr), atr2.Take(lgAtr2));

                CPS_EX.CPS_RetraitCarte(s.Num, 5, ref s.S, out s.Etat);
                Assert.Equal(EtatCarte.ETAT_RETRAIT, s.Etat);
                // After removal the presence test throws ABSENCE_CARTE; the card can then be
                // introduced again in the same session.
                Echec(CodeErreurCPS.ABSENCE_CARTE, () => CPS_EX.CPS_TestPresenceCarte(s.Num, 0, ref s.S, out s.Etat, ref lgAtr2, ref atr2[0]));

                CPS_EX.CPS_IntroductionCarte(s.Num, 5, ref s.S, out s.Etat, ref lgAtr, atr);
                CPS_EX.CPS_TestPresenceCarte(s.Num, 0, ref s.S, out s.Etat, ref lgAtr2, ref atr2[0]);
                Assert.Equal(EtatCarte.ETAT_INSERTION, s.Etat);
            }
        }

        [Fact]
        public void ReadsTheCardAndTheHolderOnceTheCodeIsPresented()
        {
            using (var s = new Session())
            {
                var carte = new CPS_InfosCarte();
                CPS_EX.CPS_InformationsCarte(s.Num, ref carte, ref s.S, out s.Etat);
                // Card information can be read before any code is presented; holder information
                // cannot.
                Assert.Equal("8025099999", Texte(carte.IdEmetteur));
                Assert.Contains("DateFinVal     : 20301231", carte.ToString());

                var porteur = new CPS_InfosPorteur();
                var e = Echec(CodeErreurCPS.CODE_NON_PRESENTE, () => CPS_EX.CPS_InformationsPorteur(s.Num, ref porteur, ref s.S, out s.Etat));
                Assert.Equal("Le code porteur doit avoir été correctement présenté pour exécuter ce service", e.Message);
                // Once the code is presented the state becomes ETAT_UTILISATION, and the holder,
                // professional and situation reads succeed.
                CPS_EX.CPS_PresCodePorteur(s.Num, Code, ref s.S, out s.Etat);
                Assert.Equal(EtatCarte.ETAT_UTILISATION, s.Etat);
                CPS_EX.CPS_InformationsPorteur(s.Num, ref porteur, ref s.S, out s.Etat);
                Assert.Equal("MEDECIN", Texte(porteur.NomPatronym));
                Assert.Contains("PrenomUsuel  : PAUL", porteur.ToString());
                Assert.Contains("CodeLangue2  : EN", porteur.ToString());

                var ps = new CPS_InfosPS();
                // This read goes through CPS, which returns its code, so OK is asserted here.
                Assert.Equal(CodeErreurCPS.OK, CPS.CPS_InformationsPS(s.Num, ref ps, ref s.S, out s.Etat));
                Assert.Equal("899700012345", Texte(ps.IdNatPS));
                Assert.Contains("NomExerc           : DR PAUL MEDECIN", ps.ToString());
                var ps2 = new CPS_InfosPS2();
                CPS_EX.CPS_InformationsPS2(s.Num, ref ps2, ref s.S, out s.Etat);
                // The field is compared without trimming, so it must hold exactly "10" with no NUL
                // padding; DateFinSit below is compared the same way.
                Assert.Equal("10", new string(ps2.CodeProfession));
                Assert.Contains("SpecQual           : 01", ps2.ToString());
                Assert.Equal("1", Texte(ps2.NatureQual));

                var dir = new CPS_Num_ST_PS();
                // nb returns the count of situations and dir their file identifiers.
                // FidSituation[1], the second one, is read next, and its file must be in the
                // validated state.
                CPS_EX.CPS_DirSituationPS(s.Num, out ushort nb, ref dir, ref s.S, out s.Etat);
                Assert.Equal(2, nb);
                Assert.Contains("FidSituation 1 : 02", dir.ToString());
                var sit = new CPS_SituationPS();
                CPS_EX.CPS_LecSituationPS(s.Num, dir.FidSituation[1], out EtatFichierSitPS etatFichier, ref sit, ref s.S, out s.Etat);
                Assert.Equal(EtatFichierSitPS.VALIDATION_FICHIER, etatFichier);
                Assert.Equal("CENTRE DE SANTE DE TEST", Texte(sit.StructRaisSoc));
                Assert.Equal("20301231", new string(sit.DateFinSit));
                Assert.Contains("NoLogSit        : 02", sit.ToString());
            }
        }

        [Fact]
        public void HolderCodeChangedThenRecycledWithTheUnblockingCode()
        {
            using (var s = new Session())
            {
                byte[] ancien = Ascii(Code), nouveau = Ascii("5678"), super = Ascii(SuperCode), fauxSuper = Ascii("87654321");
                // After the change, presenting the old code returns RESULTAT_INCORRECT and
                // presenting "5678" goes through.
                Assert.Equal(CodeErreurCPS.OK, CPS.CPS_ModifCodePorteur(s.Num, ref ancien[0], ref nouveau[0], ref s.S, out s.Etat));
                Assert.Equal(CodeErreurCPS.RESULTAT_INCORRECT, CPS.CPS_PresCodePorteur(s.Num, Code, ref s.S, out s.Etat));
                CPS_EX.CPS_PresCodePorteur(s.Num, "5678", ref s.S, out s.Etat);

                // A wrong unblocking code is refused with RESULTAT_INCORRECT. The right one sets
                // the code back to Code, which then presents without throwing.
                Assert.Equal(CodeErreurCPS.RESULTAT_INCORRECT, CPS.CPS_RecycleCodePorteur(s.Num, ref fauxSuper[0], ref ancien[0], ref s.S, out s.Etat));
                Assert.Equal(CodeErreurCPS.OK, CPS.CPS_RecycleCodePorteur(s.Num, ref super[0], ref ancien[0], ref s.S, out s.Etat));
                CPS_EX.CPS_PresCodePorteur(s.Num, Code, ref s.S, out s.Etat);
            }
        }

        [Fact]
        public void WrongHolderCodeGivesItsLabelAndTheThirdBlocksTheCard()
        {
            using (var s = new Session())
            {
                // The first two wrong presentations give RESULTAT_INCORRECT and the third gives
                // BLOCAGE_CARTE. After that even the correct code is refused with BLOCAGE_CARTE,
                // and the state stays ETAT_BLOQUAGE.
                var e = Echec(CodeErreurCPS.RESULTAT_INCORRECT, () => CPS_EX.CPS_PresCodePorteur(s.Num, "0000", ref s.S, out s.Etat));
                Assert.Equal("L'execution du service s'est déroulé avec succès mais le résultat est incorrect.", e.Message);
                Echec(CodeErreurCPS.RESULTAT_INCORRECT, () => CPS_EX.CPS_PresCodePorteur(s.Num, "0000", ref s.S, out s.Etat));
                e = Echec(CodeErreurCPS.BLOCAGE_CARTE, () => CPS_EX.CPS_PresCodePorteur(s.Num, "0000", ref s.S, out s.Etat));
                Assert.Equal("Carte bloquée par N présentations erronées du code porteur.", e.Message);
                Echec(CodeErreurCPS.BLOCAGE_CARTE, () => CPS_EX.CPS_PresCodePorteur(s.Num, Code, ref s.S, out s.Etat));
                Assert.Equal(EtatCarte.ETAT_BLOQUAGE, s.Etat);
            }
        }

        [Fact]
        public void DigestsAreSha1OfTheMessageOrTheFile()
        {
            using (var s = new Session())
            {
                var message = Ascii("Feuille de soins du 14/12/2026");
                var condensat = new byte[64];
                ushort lg = (ushort)condensat.Length, algo = 0;
                // The card digest must equal SHA-1 computed by .NET over the same bytes, so lg
                // must come back as 20 and algo as 1.
                Assert.Equal(CodeErreurCPS.OK, CPS.CPS_CondenseMessage(s.Num, ref lg, ref condensat[0], ref algo, (ushort)message.Length, ref message[0], ref s.S));
                Assert.Equal(SHA1.Create().ComputeHash(message), condensat.Take(lg));
                Assert.Equal(1, algo);
                var fichier = Path.GetTempFileName();
                try
                {
                    File.WriteAllBytes(fichier, message);
                    var duFichier = new byte[64];
                    lg = (ushort)duFichier.Length;
                    // The whole 64-byte arrays are compared, so the bytes past the 20-byte digest
                    // must match as well.
                    Assert.Equal(CodeErreurCPS.OK, CPS.CPS_CondenseFichier(s.Num, ref lg, ref duFichier[0], ref algo, fichier, ref s.S));
                    Assert.Equal(condensat, duFichier);
                }
                finally
                {
                    // The temporary file is deleted even when an assertion fails.
                    File.Delete(fichier);
                }
            }
        }

        [Fact]
        public void AuthenticationsAndSignaturesAreVerifiedAgainstTheirDataWithTheCardCertificate()
        {
            using (var s = new Session())
            {
                var cert = Certificat(s);
                var defi = new byte[64];
                ushort lgDefi = (ushort)defi.Length, etatFichier = 0;
                // The challenge must be 8 to 64 bytes and is trimmed to that length.
                // Authentications are computed over the challenge and signatures over a SHA-1
                // digest.
                Assert.Equal(CodeErreurCPS.OK, CPS.CPS_GenereDefiAuthen(s.Num, ref lgDefi, ref defi[0], ref s.S));
                Assert.InRange(lgDefi, 8, 64);
                defi = defi.Take(lgDefi).ToArray();
                var condensat = SHA1.Create().ComputeHash(Ascii("Feuille de soins"));

                // First versions: the kind and the card data bound to it come back from the verification.
                var cas = new[]
                {
                    (false, 0, "", new Calcul((ushort l, ref byte d, ref ushort lr, ref byte r) => CPS.CPS_CalculAuthen(s.Num, l, ref d, ref lr, ref r, ref s.S, out s.Etat))),
                    (false, 1, "01", new Calcul((ushort l, ref byte d, ref ushort lr, ref byte r) => CPS.CPS_CalculAuthenSpecialite(s.Num, l, ref d, ref lr, ref r, ref s.S, out s.Etat))),
                    (false, 2, "CDS0000002", new Calcul((ushort l, ref byte d, ref ushort lr, ref byte r) => CPS.CPS_CalculAuthenSituation(s.Num, 2, ref etatFichier, l, ref d, ref lr, ref r, ref s.S, out s.Etat))),
                    (true, 0, "", new Calcul((ushort l, ref byte d, ref ushort lr, ref byte r) => CPS.CPS_CalculSign(s.Num, l, ref d, ref lr, ref r, ref s.S, out s.Etat))),
                    (true, 1, "01", new Calcul((ushort l, ref byte d, ref ushort lr, ref byte r) => CPS.CPS_CalculSignSpecialite(s.Num, l, ref d, ref lr, ref r, ref s.S, out s.Etat))),
                    (true, 2, "CAB0000001", new Calcul((ushort l, ref byte d, ref ushort lr, ref byte r) => CPS.CPS_CalculSignSituation(s.Num, 1, ref etatFichier, l, ref d, ref lr, ref r, ref s.S, out s.Etat))),
                };
                // Each case is (signature, expected kind, expected bound data, computation). Kind
                // 0 is the plain call with empty data, 1 the Specialite call bound to "01", and 2
                // the Situation call, whose bound data depends on the situation number passed (2
                // or 1). Every result must verify against its own data and fail once one bit is
                // flipped.
                foreach (var (signature, type, interne, calcul) in cas)
                {
                    var donnees = signature ? condensat : defi;
                    var resultat = Calculer(donnees, calcul);
                    Assert.Equal(CodeErreurCPS.OK, Verifier(s, signature, cert, donnees, resultat, out ushort typeLu, out string interneLu));
                    Assert.Equal((type, interne), (typeLu, interneLu));
                    Assert.Equal(CodeErreurCPS.RESULTAT_INCORRECT, Verifier(s, signature, cert, Altere(donnees), resultat, out typeLu, out interneLu));
                }
                // etatFichier is a shared ref local that the Situation calls fill; it must end as
                // VALIDATION_FICHIER.
                Assert.Equal((ushort)EtatFichierSitPS.VALIDATION_FICHIER, etatFichier);

                // The version 2 calls return neither kind nor bound data, so their checks take
                // only certificate, data and result. lgDefi equals the trimmed challenge's length.
                var authen = Calculer(defi, (ushort l, ref byte d, ref ushort lr, ref byte r) => CPS.CPS_CalculAuthen2(s.Num, l, ref d, ref lr, ref r, ref s.S, out s.Etat));
                var sign = Calculer(condensat, (ushort l, ref byte d, ref ushort lr, ref byte r) => CPS.CPS_CalculSign2(s.Num, l, ref d, ref lr, ref r, ref s.S, out s.Etat));
                byte[] autreDefi = Altere(defi), autreCondensat = Altere(condensat);
                Assert.Equal(CodeErreurCPS.OK, CPS.CPS_VerifAuthen2(s.Num, (ushort)cert.Length, ref cert[0], lgDefi, ref defi[0], (ushort)authen.Length, ref authen[0], ref s.S));
                Assert.Equal(CodeErreurCPS.RESULTAT_INCORRECT, CPS.CPS_VerifAuthen2(s.Num, (ushort)cert.Length, ref cert[0], lgDefi, ref autreDefi[0], (ushort)authen.Length, ref authen[0], ref s.S));
                Assert.Equal(CodeErreurCPS.OK, CPS.CPS_VerifSign2(s.Num, (ushort)cert.Length, ref cert[0], (ushort)condensat.Length, ref condensat[0], (ushort)sign.Length, ref sign[0], ref s.S));
                Assert.Equal(CodeErreurCPS.RESULTAT_INCORRECT, CPS.CPS_VerifSign2(s.Num, (ushort)cert.Length, ref cert[0], (ushort)condensat.Length, ref autreCondensat[0], (ushort)sign.Length, ref sign[0], ref s.S));

                // The issuer file is read from the output folder. The accreditation check succeeds
                // with it and fails when the card certificate stands as its own issuer.
                var ac = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cpsw32-ac.der"));
                Assert.Equal(CodeErreurCPS.OK, CPS.CPS_VerifAccreditation(s.Num, (ushort)ac.Length, ref ac[0], (ushort)cert.Length, ref cert[0], ref s.S));
                Assert.Equal(CodeErreurCPS.RESULTAT_INCORRECT, CPS.CPS_VerifAccreditation(s.Num, (ushort)cert.Length, ref cert[0], (ushort)cert.Length, ref cert[0], ref s.S));
            }
        }

        [Fact]
        public void SessionKeyComesBackFromTheCardAndRandomsDiffer()
        {
            using (var s = new Session())
            {
                var claire = new byte[16];
                var chiffree = new byte[512];
                ushort lg = (ushort)chiffree.Length;
                // The key is generated as 16 clear bytes plus an encrypted form of up to 512
                // bytes. Giving the encrypted form back must return the same 16 bytes, and those
                // bytes must not appear as its first 16.
                Assert.Equal(CodeErreurCPS.OK, CPS.CPS_GenereCleSession(s.Num, ref claire[0], ref chiffree[0], ref lg, ref s.S, out s.Etat));
                var recue = new byte[16];
                Assert.Equal(CodeErreurCPS.OK, CPS.CPS_ReceptionCleSession(s.Num, ref chiffree[0], lg, ref recue[0], ref s.S, out s.Etat));
                Assert.Equal(claire, recue);
                Assert.NotEqual(claire, chiffree.Take(16));

                byte[] alea1 = new byte[32], alea2 = new byte[32];
                // Two 32-byte draws from the card must differ.
                Assert.Equal(CodeErreurCPS.OK, CPS.CPS_Genere_Alea_CPS(s.Num, 32, ref alea1[0], ref s.S, out s.Etat));
                Assert.Equal(CodeErreurCPS.OK, CPS.CPS_Genere_Alea_CPS(s.Num, 32, ref alea2[0], ref s.S, out s.Etat));
                Assert.NotEqual(alea1, alea2);
            }
        }

        [Fact]
        public void CardCertificateIsVerifiedWithItsIssuerKeyAndInterpreted()
        {
            using (var s = new Session())
            {
                var cert = Certificat(s);
                var ac = new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cpsw32-ac.der"));
                // The issuer's RSA modulus and exponent go separately. The certificate must verify
                // with them and fail with the key from the card certificate itself.
                var cle = ((RSA)ac.PublicKey.Key).ExportParameters(false);
                CPS_EX.CPS_VerificationX509(s.Num, (ushort)cert.Length, ref cert[0], (ushort)cle.Modulus.Length, ref cle.Modulus[0],
                                            (ushort)cle.Exponent.Length, ref cle.Exponent[0], ref s.S);
                var propre = ((RSA)new X509Certificate2(cert).PublicKey.Key).ExportParameters(false);
                Echec(CodeErreurCPS.RESULTAT_INCORRECT, () => CPS_EX.CPS_VerificationX509(s.Num, (ushort)cert.Length, ref cert[0],
                    (ushort)propre.Modulus.Length, ref propre.Modulus[0], (ushort)propre.Exponent.Length, ref propre.Exponent[0], ref s.S));

                var infos = new CPS_InfosX509();
                // nb and lgNoms go in as the capacities of the type and name buffers and come back
                // as counts. The test expects one alternative name, of type 1, whose text and
                // final NUL fill exactly lgNoms bytes.
                ushort nb = 4, lgNoms = 256;
                byte[] noms = new byte[lgNoms], types = new byte[nb];
                CPS_EX.CPS_InterpretationX509_CPS(s.Num, (ushort)cert.Length, ref cert[0], ref infos, ref nb, ref noms[0], ref lgNoms, ref types[0], ref s.S);
                Assert.Equal("MEDECIN", Texte(infos.Cert_Subject_Name_SurName));
                Assert.Equal("899700012345", Texte(infos.Cert_Subject_Name_CommonName));
                Assert.Equal("Autorite de test", Texte(infos.Cert_Issuer_Name_Organisation));
                Assert.Equal("1234ABCD", Texte(infos.Cert_SerialNumber));
                Assert.Equal("1.2.840.113549.1.1.1", Texte(infos.Cert_SubjectPublicKeyInfo_Algorithm));
                Assert.Equal("1.3.6.1.5.5.7.3.2", Texte(infos.Cert_Ext_ExtendedKeyUsage1));
                Assert.Equal(13, Texte(infos.Cert_Validity_NotAfter).Length);
                Assert.Contains("Cert_Ext_SubjectAltName                       : email:paul.medecin@cabinet.test", infos.ToString());
                Assert.Equal(1, nb);
                Assert.Equal("paul.medecin@cabinet.test\0", Encoding.ASCII.GetString(noms, 0, lgNoms));
                Assert.Equal(1, types[0]);
            }
        }

        [Fact]
        public void WorkstationInformation()
        {
            using (var s = new Session())
            {
                var poste = new CPS_InfosPoste();
                // lg goes in as the marshalled size of CPS_InfosPoste, the room the call may fill.
                ushort lg = (ushort)Marshal.SizeOf(typeof(CPS_InfosPoste));
                CPS_EX.CPS_InformationPoste(s.Num, ref lg, ref poste, ref s.S);
                Assert.Equal("Linux", Texte(poste.TypeOS));
                Assert.Equal(1, poste.NombreComposants);
                Assert.StartsWith("libcpsw32.so", Texte(poste.VersionComposant1));
                Assert.Equal(0, poste.LgFichierGALSSINI);
            }
        }

        [Fact]
        public void NoCardInTheReaderGivesAbsenceCarte()
        {
            // With CPSW32_CARTE set to "absente" before the session opens, the reader reports no
            // card, as the assertions below expect. finally clears the variable so later facts see
            // a card.
            Environment.SetEnvironmentVariable("CPSW32_CARTE", "absente");
            try
            {
                using (var s = new Session())
                {
                    var carte = new CPS_InfosCarte();
                    var e = Echec(CodeErreurCPS.ABSENCE_CARTE, () => CPS_EX.CPS_InformationsCarte(s.Num, ref carte, ref s.S, out s.Etat));
                    Assert.Equal("Il n'y a pas de carte dans le lecteur, elle est mal enfoncée....", e.Message);
                    var atr = new byte[32];
                    ushort lgAtr = (ushort)atr.Length;
                    Echec(CodeErreurCPS.ABSENCE_CARTE, () => CPS_EX.CPS_IntroductionCarte(s.Num, 5, ref s.S, out s.Etat, ref lgAtr, atr));
                    // A failed introduction still leaves ETAT_RETRAIT in s.Etat.
                    Assert.Equal(EtatCarte.ETAT_RETRAIT, s.Etat);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("CPSW32_CARTE", null);
            }
        }

        [Fact]
        public void CallOnAClosedSessionGivesSessionNonOuverte()
        {
            // A bare status and number are used instead of Session because the session is closed
            // before use. Both a later read and a second close throw SESSION_NON_OUVERTE.
            var st = new CPS_StatusService();
            CPS_EX.CPS_OuvertureSession(Ressource, Appli, ref st, out ushort num, out byte fu);
            CPS_EX.CPS_FermetureSession(num, ref st);
            var carte = new CPS_InfosCarte();
            var e = Echec(CodeErreurCPS.SESSION_NON_OUVERTE, () => CPS_EX.CPS_InformationsCarte(num, ref carte, ref st, out EtatCarte etat));
            Assert.Equal("L'application doit ouvrir une session.", e.Message);
            Echec(CodeErreurCPS.SESSION_NON_OUVERTE, () => CPS_EX.CPS_FermetureSession(num, ref st));
        }
    }
}
