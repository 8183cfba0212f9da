using System;
using Novell.Directory.Ldap;

namespace LibSCOR.LDAP
{
    /// <summary>
    /// Le DirectorySearcher de Mono rend les attributs binaires (usercertificate;binary, ...) sous
    /// forme de texte : leurs octets sont relus avec le client LDAP de Mono.
    /// </summary>
    public static class ValeurBinaire
    {
        /// <param name="adresseLDAP">Adresse de l'entrée (SearchResult.Path)</param>
        /// <param name="nomAttribut">Nom de l'attribut, par exemple "usercertificate;binary"</param>
        public static byte[] Lire(string adresseLDAP, string nomAttribut)
        {
            sbyte[] valeur = LdapConnection.Read(new LdapUrl(adresseLDAP)).getAttribute(nomAttribut).ByteValue;
            return (byte[])(Array)valeur;
        }
    }
}
