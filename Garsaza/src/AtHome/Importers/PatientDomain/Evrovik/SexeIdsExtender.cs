/*
 * Translates a referential SexeIds value into the TVSexeIds code through an extension method whose
 * receiver is ignored; Masculin, Feminin and Inconnu map to M, F and UN.
 */
using System;
using Garsaza.AtHome.Business.ReferentialDomain;

namespace Garsaza.AtHome.Importers.PatientDomain.Evrovik
{
    public static class SexeIdsExtender
    {
        public static TVSexeIds ParseReferencial(this TVSexeIds tvTvSexe, SexeIds referencialSexe)
        {
            switch (referencialSexe)
            {
                case SexeIds.Masculin:
                    return TVSexeIds.M;

                case SexeIds.Feminin:
                    return TVSexeIds.F;

                case SexeIds.Inconnu:
                    return TVSexeIds.UN;

                // Any other value, such as an undefined integer cast to the enum, throws.
                default:
                    throw new Exception("type non supporté");
            }
        }
    }
}
