using System;
using System.Runtime.InteropServices;
using System.Text;
using LibAtHome.Trace_Exception;

namespace LibAtHome.DLL
{
    public static class Outils
    {
        /// <summary>
        /// Copie une chaine dans le buffer de l'appelant, terminée par un zéro.
        /// </summary>
        /// <param name="Chaine">La chaine à copier</param>
        /// <param name="Ptr">Le pointeur du buffer</param>
        /// <param name="TaillePtr">La taille du buffer en octet</param>
        public static void CopyStringToPtr(string Chaine, IntPtr Ptr, int TaillePtr)
        {
            // The length is counted in bytes of code page 1252 (the ANSI code page the host reads), not characters.
            byte[] Tab = Encoding.GetEncoding(1252).GetBytes(Chaine);
            int Nb = Tab.Length;

            //Si la chaine dépasse la cible on recadre.
            if (Nb > (TaillePtr - 1)) Nb = TaillePtr - 1;

            Marshal.Copy(Tab, 0, Ptr, Nb);
            // The zero is written even when the string was cut, so the buffer is always terminated
            // before the exception below is thrown.
            Marshal.WriteByte(Ptr, Nb, 0);

            if (Tab.Length > (TaillePtr - 1)) throw new ExceptionsAtHome(CodeErreurAtHome.ERR_INCONNUE, "Buffer trop petit pour la chaine.");
        }
    }
}
