// Stands in for the vendor's licence server (a web service that cannot be had here), which
// LibDMP's DLL.Protection asks before each DMP transaction. It holds no contract, so every
// request is refused: the licence check stays in force.
namespace Licence
{
    public static class ServeurLicence
    {
        /// <summary>Answer for a software with no right to the DMP.</summary>
        public const string NO_RIGHT = "NO_RIGHT";

        /// <summary>
        /// Asks for the right to use the DMP for a software (editeur_id, lps_id). This stand-in
        /// knows no contract: the answer is always NO_RIGHT.
        /// </summary>
        public static string DemanderAutorisation(string EditeurId, string LpsId)
        {
            return NO_RIGHT;
        }
    }
}
