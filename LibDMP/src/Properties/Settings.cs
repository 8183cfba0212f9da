using System.Configuration;

namespace LibDMP.Properties
{
	/// <summary>
	/// Paramètres de l'application : l'adresse par défaut du service registry (les services
	/// sont ensuite adressés par ISoapService depuis si_dmp_domain).
	/// </summary>
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static Settings s_Default = (Settings)Synchronized(new Settings());

		public static Settings Default
		{
			get { return s_Default; }
		}

		[ApplicationScopedSetting]
		[SpecialSetting(SpecialSetting.WebServiceUrl)]
		[DefaultSettingValue("https://lps2.dmp.gouv.fr/si-dmp-server/v2/services/registry")]
		public string LibDMP_DocumentRegistryService_DocumentRegistry_Service
		{
			get { return (string)this["LibDMP_DocumentRegistryService_DocumentRegistry_Service"]; }
		}
	}
}
