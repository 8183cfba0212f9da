/*
 * Checks that ExceptionCPS keeps its code and takes its message from GetLibelle, and that a code
 * outside the known list, such as 0x42 cast to CodeErreurCPS, gets the generic label.
 */
using LibCPS;
using Xunit;

namespace LibCPS.Tests
{
    public class ExceptionCPSTests
    {
        [Fact]
        public void EachCodeGivesItsFrenchLabelAndAnUnlistedCodeTheGenericOne()
        {
            var e = new ExceptionCPS(CodeErreurCPS.ABSENCE_CARTE);
            Assert.Equal(CodeErreurCPS.ABSENCE_CARTE, e.CodeErreur);
            Assert.Equal("Il n'y a pas de carte dans le lecteur, elle est mal enfoncée....", e.Message);
            Assert.Equal("Carte bloquée par N présentations erronées du code porteur.", ExceptionCPS.GetLibelle(CodeErreurCPS.BLOCAGE_CARTE));
            Assert.Equal("Erreur non repertoriee.", ExceptionCPS.GetLibelle((CodeErreurCPS)0x42));
            Assert.Equal("Erreur non repertoriee.", new ExceptionCPS((CodeErreurCPS)0x42).Message);
        }
    }
}
