using LibEntite.Tools;

namespace LibPDF.Tools
{
    public static class Outils
    {
        /// <summary>
        /// Nombre de pages du cerfa : nb_actes sur nb_actes_par_page, arrondi au-dessus. Par
        /// exemple 13 actes à 6 par page donnent 3 pages.
        /// </summary>
        public static int CalculNbPages( Entite infosActes )
        {
            int nbTotalActes = infosActes.GetProp<int>( "nb_actes" );
            int nbActesParPage = infosActes.GetProp<int>( "nb_actes_par_page" );

            return ( nbTotalActes + nbActesParPage - 1 ) / nbActesParPage;
        }
    }
}
