/*
 * Prints the labels of a few error codes, then opens a card session and reads the holder's
 * details. When the card asks for the holder code, it presents the code and reads again; either
 * way the session is then closed.
 */
using System;
using LibCPS;

namespace Example
{
    static partial class Program
    {
        /// <summary>The holder code the host asks the user for; 1234 on the stand-in's test card.</summary>
        const string CodePorteur = "1234";

        static partial void LibCPS()
        {
            Titre("LibCPS");
            // The third code is a raw number cast to the enum, so GetLibelle is also shown on a
            // value that is not written as a named member.
            foreach (CodeErreurCPS code in new[] { CodeErreurCPS.ABSENCE_CARTE, CodeErreurCPS.BLOCAGE_CARTE, (CodeErreurCPS)0x42 })
                Console.WriteLine("error " + (ushort)code + ": " + ExceptionCPS.GetLibelle(code));

            var statut = new CPS_StatusService();
            EtatCarte etat;
            try
            {
                CPS_EX.CPS_OuvertureSession("LECTEUR", "Example", ref statut, out ushort session, out byte fu);
                Console.WriteLine("session " + session + " opened");
                try
                {
                    var porteur = new CPS_InfosPorteur();
                    var retour = CPS.CPS_InformationsPorteur(session, ref porteur, ref statut, out etat);
                    // Only CODE_NON_PRESENTE is handled here; every other return value is passed
                    // to CHECK_CODE_RETOUR.
                    if (retour == CodeErreurCPS.CODE_NON_PRESENTE)
                    {
                        Console.WriteLine("holder code asked: " + ExceptionCPS.GetLibelle(retour));
                        CPS_EX.CPS_PresCodePorteur(session, CodePorteur, ref statut, out etat);
                        CPS_EX.CPS_InformationsPorteur(session, ref porteur, ref statut, out etat);
                    }
                    else
                        CPS_EX.CHECK_CODE_RETOUR(retour);
                    Console.WriteLine("card state: " + etat);
                    Console.WriteLine(porteur.ToString().Replace("\0", ""));
                }
                finally
                {
                    // Closes the session even when a read throws; if opening the session fails,
                    // this is skipped, since no session exists.
                    CPS_EX.CPS_FermetureSession(session, ref statut);
                    Console.WriteLine("session closed");
                }
            }
            catch (ExceptionCPS e)
            {
                Console.WriteLine("error " + e.CodeErreur + ": " + e.Message);
            }
        }
    }
}
