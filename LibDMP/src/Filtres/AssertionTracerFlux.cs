using Microsoft.Web.Services3;
using Microsoft.Web.Services3.Design;

namespace LibDMP.Filtres
{
	/// <summary>
	/// Assertion de politique qui écrit la requête SOAP envoyée et la réponse reçue dans deux
	/// fichiers (remplacés à chaque échange).
	/// </summary>
	public class AssertionTracerFlux : PolicyAssertion
	{
		private string m_FichierReponse;
		private string m_FichierRequete;

		public AssertionTracerFlux(string fichierReponse, string fichierRequete)
		{
			m_FichierReponse = fichierReponse;
			m_FichierRequete = fichierRequete;
		}

		public override SoapFilter CreateClientInputFilter(FilterCreationContext context)
		{
			return new FiltreTrace(m_FichierReponse);
		}

		public override SoapFilter CreateClientOutputFilter(FilterCreationContext context)
		{
			return new FiltreTrace(m_FichierRequete);
		}

		/// <summary>
		/// Filtre qui enregistre le message tel quel
		/// </summary>
		private class FiltreTrace : SoapFilter
		{
			private string m_Fichier;

			public FiltreTrace(string Fichier)
			{
				m_Fichier = Fichier;
			}

			public override SoapFilterResult ProcessMessage(SoapEnvelope envelope)
			{
				envelope.Save(m_Fichier);
				return SoapFilterResult.Continue;
			}
		}
	}
}
