using Licence;
using LibDMP.Trace_Exception;

namespace LibDMP.DLL
{
	/// <summary>
	/// Contrôle de licence : le serveur de licences de l'éditeur autorise ou non l'accès au DMP
	/// </summary>
	public static class Protection
	{
		private static CodeErreurDMP s_Raison = CodeErreurDMP.NO_RIGHT_ERROR;

		/// <summary>
		/// Demande l'autorisation au serveur de licences pour ce logiciel (editeur_id, lps_id)
		/// </summary>
		public static bool Autorisation
		{
			get
			{
				string Reponse;
				try
				{
					Reponse = ServeurLicence.DemanderAutorisation(Lib.Infos.GetProp<string>("editeur_id"), Lib.Infos.GetProp<string>("lps_id"));
				}
				catch (ExceptionsDMP)
				{
					throw;
				}
				catch (System.Exception)
				{
					Reponse = null;
				}

				switch (Reponse)
				{
					case "OK": s_Raison = CodeErreurDMP.SUCCES; break;
					case ServeurLicence.NO_RIGHT: s_Raison = CodeErreurDMP.NO_RIGHT_ERROR; break;
					default: s_Raison = CodeErreurDMP.ERR_GENERAL_WEBSERVICE; break;
				}
				return s_Raison == CodeErreurDMP.SUCCES;
			}
		}

		/// <summary>
		/// Lève l'exception portant la raison du dernier refus
		/// </summary>
		public static void GetExceptionRaison()
		{
			throw new ExceptionsDMP(s_Raison);
		}
	}
}
