using System.Reflection;

namespace LibDMP.Tools
{
	/// <summary>
	/// Version de la DLL
	/// </summary>
	public static class VersionDLL
	{
		/// <summary>
		/// Renvoie la version de l'assembly LibDMP (majeur.mineur.build.revision)
		/// </summary>
		public static string GetVersionDLL()
		{
			return typeof(VersionDLL).Assembly.GetName().Version.ToString();
		}
	}
}
