/*
 * Loads one X509Certificate2 from a password-protected PKCS#12 file when constructed.
 */
using System.Security.Cryptography.X509Certificates;

namespace LibDMP.Pkcs12
{
    public class Pkcs12
    {
        public X509Certificate2 certificate
        {
            get;
            set;
        }

        public Pkcs12(string fileName, string password)
        {
            certificate = new X509Certificate2(fileName, password);
        }
    }
}
