/*
 * Converts a numeric civility id into a Civilite value; the extended instance is only a hook and
 * its value is never read.
 */
namespace Garsaza.AtHome.Importers.PatientDomain.Evrovik
{
    public static class CiviliteExtender
    {
        public static Civilite ParseFromId(this Civilite civilite, decimal civiliteId)
        {
            // The decimal is truncated to an int, so 2.7 maps to Mme; any unmatched id gives
            // Inconnu.
            switch ((int)civiliteId)
            {
                case 1:
                    return Civilite.Mr;

                case 2:
                    return Civilite.Mme;

                case 3:
                    return Civilite.Mlle;

                default:
                    return Civilite.Inconnu;
            }
        }
    }
}
