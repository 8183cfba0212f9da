using System.Reflection;

namespace LibSCOR.Tools
{
    public static class VersionDLL
    {
        /// <summary>
        /// Version de l'assembly LibSCOR, par exemple "1.0.0.0".
        /// </summary>
        public static string GetVersionDLL()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
