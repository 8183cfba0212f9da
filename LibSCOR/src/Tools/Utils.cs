using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using LibSCOR.Trace_Exception;

namespace LibSCOR.Tools
{
    public static class Utils
    {
        /// <summary>
        /// Copie une chaine ASCII dans un pointeur non managé en C#.
        /// </summary>
        /// <param name="Chaine">Chaine ASCII</param>
        /// <param name="Ptr">Pointeur non managé avec Marshal.AllocHGlobal</param>
        /// <param name="TaillePtr">Taille du buffer en octets</param>
        public static void CopyStringToPtr(string Chaine, IntPtr Ptr, int TaillePtr)
        {
            byte[] Tab = Encoding.GetEncoding(1252).GetBytes(Chaine);
            int Nb = Tab.Length;

            //Si la chaine dépasse la cible on recadre.
            if (Nb > (TaillePtr - 1)) Nb = TaillePtr - 1;

            Marshal.Copy(Tab, 0, Ptr, Nb);
            Marshal.WriteByte(Ptr, Nb, 0);

            // La copie tronquée reste dans le buffer quand l'exception part.
            if (Tab.Length > (TaillePtr - 1)) throw new ExceptionsSCOR(CodeErreurSCOR.ERR_BUFFER_TROP_PETIT);
        }

        /// <summary>
        /// Renvoie une chaine de remplissage pour l'indentation du texte.
        /// </summary>
        public static string Indent(int Niveau)
        {
            return "".PadLeft(Niveau, '\t');
        }

        /// <summary>
        /// Lit le message extrait de l'e-mail signé et renvoie ses lignes SCORX509LDAP:adresse et
        /// SCORX509CRL:adresse, une par ligne ("" s'il n'y en a pas).
        /// </summary>
        public static string ParseMime(string cheminFichier)
        {
            StringBuilder Rapport = new StringBuilder();
            foreach (string Ligne in File.ReadAllLines(cheminFichier))
            {
                string S = Ligne.Trim();
                if (S.StartsWith("SCORX509LDAP:") || S.StartsWith("SCORX509CRL:"))
                    Rapport.Append(S).Append("\n");
            }
            return Rapport.ToString();
        }
    }
}
