namespace LibAtHome.DLL
{
    public static class VersionDLL
    {
        /// <summary>
        /// Retourne la version de l'assembly LibAtHome, par exemple "1.0.0.0".
        /// </summary>
        public static string GetVersionDLL()
        {
            return typeof(VersionDLL).Assembly.GetName().Version.ToString();
        }
    }
}
