/*
 * Hashes a secret with SHA-256 over its UTF-8 bytes and returns the digest as 64 lowercase hex
 * characters; Lib.Chargement stores this result instead of the raw secret.
 */
using System.Text;
using System.Security.Cryptography;

namespace LibAtHome.Tools
{
    public class SHA256Helper
    {
        public static string HashPassword( string password )
        {
            // An empty input is returned as an empty string without hashing.
            if( password == "" ) return "";
            string motDePasseEncrypte = "";
            SHA256Managed crypt = new SHA256Managed();
            byte[] crypto = crypt.ComputeHash( Encoding.UTF8.GetBytes( password ) );
            foreach( byte theByte in crypto )
            {
                motDePasseEncrypte += theByte.ToString( "x2" );
            }
            return motDePasseEncrypte;
        }
    }
}
