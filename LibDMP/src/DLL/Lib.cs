using System;
using System.IO;
using System.Net;
using System.Security.Permissions;
using LibDMP.Tools;
using LibDMP.Trace_Exception;

namespace LibDMP.DLL
{
	public static class Lib
	{
		static Lib()
		{
			// This assignment is process-wide. Once Lib is first used, every HTTPS connection in
			// the application is validated by Certificat.ValiderCertifServeur.
			System.Net.ServicePointManager.ServerCertificateValidationCallback = Certificat.ValiderCertifServeur;
		}

		/// <summary>
		/// Le nom du répertoire contenant les nomenclatures (dans le dossier de ressources)
		/// </summary>
		private static string DOSSIER_NOMENCLATURE = "nomenclature";

		private static Entite s_Infos = null;

		/// <summary>
		/// Chargement de la lib (à faire une seule fois avant l'utilisation des fonctions de LibDMP
		/// </summary>
		/// <param name="Opt">Les options de chargement (dont le dossier ou sont dispo les ressources)</param>
		public static void Chargement(Entite Opt)
		{
			try
			{
				// "ressources" must be stored before CreerCheminRessource is called below, because
				// that method reads it from s_Infos.
				s_Infos = new Entite();

				//Le dossier de ressources
				String dossierRessources = Opt.GetProp<String>("ressources", Directory.GetCurrentDirectory());

				//Si le dossier est introuvable > exception
				if (!Directory.Exists(dossierRessources))
					throw new ExceptionsDMP(CodeErreurDMP.TECH_DOSSIER_RESSOURCE_INTROUVABLE, "Dossier " + dossierRessources + " introuvable.");

				//on ajoutes les infos
				s_Infos["ressources"] = dossierRessources;
				s_Infos["lps_id"] = Opt.GetProp<String>("lps_id");
				s_Infos["lps_nom"] = Opt.GetProp<String>("lps_nom");
				s_Infos["lps_version"] = Opt.GetProp<String>("lps_version");
				s_Infos["lps_id_homologation_dmp"] = Opt.GetProp<String>("lps_id_homologation_dmp");
				s_Infos["oid_societe"] = Opt.GetProp<String>("oid_societe");
				// Unlike most keys, oid_lps, proxy_host and proxy_port have defaults. proxy_port is
				// kept as the string "8080", not as a number.
				s_Infos["oid_lps"] = Opt.GetProp<String>("oid_lps",null);
				s_Infos["si_dmp_domain"] = Opt.GetProp<String>("si_dmp_domain");
				s_Infos["proxy_host"] = Opt.GetProp<String>("proxy_host","");
				s_Infos["proxy_port"] = Opt.GetProp<String>("proxy_port","8080");
				s_Infos["utilise_proxy"] = Opt.GetProp<Boolean>("utilise_proxy", false);
				s_Infos["serveur_ntp"] = Opt.GetProp<String>("serveur_ntp", "fr.pool.ntp.org");

				// Nomenclatures load from "<ressources>/nomenclature", so the resources folder must
				// already contain that subfolder with the code tables.
				String dossierNomenclature = CreerCheminRessource(DOSSIER_NOMENCLATURE);
			
				//On initialise les nomenclatures
				Nomenclature.Chargement(dossierNomenclature);

				s_Infos["editeur_id"] = Opt.GetProp<String>("editeur_id");
			}
			catch
			{
				// A load that fails leaves the library unloaded, not half loaded.
				s_Infos = null;
				throw;
			}

		}

		/// <summary>
		/// Creer le chemin de la ressource passee en parametres
		/// </summary>
		/// <param name="nomRessource">le nom de la ressource</param>
		/// <returns></returns>
		public static String CreerCheminRessource(String nomRessource)
		{
			// A relative resources folder is resolved against the current directory at the time of
			// each call. Changing the working directory later changes the returned paths.
			String dossierRessources = s_Infos.GetProp<String>("ressources", Directory.GetCurrentDirectory());
			String dossierRessourcesAbsolu = Path.GetFullPath(dossierRessources);
			String cheminRessource = Path.Combine(dossierRessourcesAbsolu, nomRessource);
			return cheminRessource;
		}

		/// <summary>
		/// Dechargement de la lib
		/// </summary>
		public static void Dechargement()
		{
			//On désalloue les certificats
			AS.Desalloue();
			//On efface les nomenclatures
			Nomenclature.Tables.Clear();
			//On desalloue les infos
			s_Infos = null;
			//On fait passer le garbage collector pour limiter le contenu en mémoire
			GC.Collect();
		}

		/// <summary>
		/// La lib est-elle chargée ?
		/// </summary>
		public static bool EstChargee
		{
			get
			{
				// Chargement sets this, and Dechargement clears it by setting s_Infos to null.
				return s_Infos != null;
			}
		}
		public static Entite Infos
		{
			get
			{
				//Gestion de l'erreur : la lib n'etait pas chargee
				VerifieSiChargee();
				// Throws ExceptionsDMP TECH_LIB_DLL_NON_CHARGEE before Chargement or after
				// Dechargement.
				return s_Infos;
			}
		}

		private static void VerifieSiChargee()
		{
			if (!EstChargee)
				throw new ExceptionsDMP(CodeErreurDMP.TECH_LIB_DLL_NON_CHARGEE);
		}

	}
}
