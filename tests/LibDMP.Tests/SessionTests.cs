/*
 * Checks the professional's session that the shared SessionDMP fixture of the DMP collection
 * opened once. It covers the card data returned, and the author specialty, situation and two
 * certificates kept in the static AS. It also checks that a wrong holder code is refused.
 */
using LibDMP.DLL;
using LibDMP.Tools;
using LibDMP.Trace_Exception;
using Xunit;

namespace LibDMP.Tests
{
    /// <summary>
    /// DMP_OuvrirSessionAS: the professional's session from the e-CPS card stand-in
    /// </summary>
    [Collection("DMP")]
    public class SessionTests
    {
        private readonly SessionDMP m_Session;

        public SessionTests(SessionDMP Session)
        {
            m_Session = Session;
        }

        [Fact]
        public void OuvrirSessionASReadsTheCardAndSelectsItsCertificates()
        {
            Entite Infos = m_Session.InfosCPS;
            Assert.Equal(SessionDMP.NIR, Infos.GetProp<string>("nir"));
            Assert.Equal("MEDECIN-TEST", Infos.GetProp<string>("nom"));
            Assert.Equal("JEAN", Infos.GetProp<string>("prenom"));
            Assert.Equal("10", Infos.GetProp<string>("profession"));
            Assert.Equal("SM26", Infos.GetProp<string>("specialite"));
            // Built from the profession 10 and the specialty SM26 read from the card above.
            Assert.Equal("G15_10/SM26", AS.SpecialiteAuteur);
            Assert.Equal("SA07", AS.Situation.GetProp<string>("secteur_activite"));
            Assert.Contains("CN=" + SessionDMP.NIR, AS.AuthCertificate.Subject);
            Assert.Contains("CN=" + SessionDMP.NIR, AS.SignCertificate.Subject);
            // These are two distinct certificates for the same holder; only the signing one is
            // checked for a private key.
            Assert.NotEqual(AS.AuthCertificate.Thumbprint, AS.SignCertificate.Thumbprint);
            Assert.True(AS.SignCertificate.HasPrivateKey);
        }

        [Fact]
        public void AWrongHolderCodeOpensNoSession()
        {
            Entite Infos;
            Assert.NotEqual(CodeErreurDMP.SUCCES, m_Session.OuvrirSession("0000", out Infos));
            Assert.Null(Infos);
            // Reopens with the right code so that the session shared by the collection's other
            // tests stays open.
            Assert.Equal(CodeErreurDMP.SUCCES, m_Session.OuvrirSession(SessionDMP.CodePorteur, out Infos));
        }
    }
}
