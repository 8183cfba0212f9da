/*
 * Maps WIA error codes to readable messages and wraps them in a COMException subtype. The static
 * constructor fills one shared sorted table of texts once, before any instance is built. The first
 * constructor takes its message from that table through GetLibelle, while the second takes a
 * message from the caller. Both store the code for CodeErreur, and ToString reports the code name,
 * the failing method and the message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace LibScan
{
    //https://msdn.microsoft.com/en-us/library/windows/desktop/ms630323(v=vs.85).aspx
    public enum CodeErreurWIA : uint
    {
        /// <summary>
        /// Every value shares the 0x8021 high word, as in BASE_VAL_WIA_ERROR. The uint base type
        /// lets these values exceed int.MaxValue, and a code not listed here can still be cast in,
        /// which GetLibelle handles.
        /// </summary>
        WIA_ERROR_BUSY                             = 0x80210006,
        WIA_ERROR_COVER_OPEN                       = 0x80210016,
        WIA_ERROR_DEVICE_COMMUNICATION             = 0x8021000A,
        WIA_ERROR_DEVICE_LOCKED                    = 0x8021000D,
        WIA_ERROR_EXCEPTION_IN_DRIVER              = 0x8021000E,
        WIA_ERROR_GENERAL_ERROR                    = 0x80210001,
        WIA_ERROR_INCORRECT_HARDWARE_SETTING       = 0x8021000C,
        WIA_ERROR_INVALID_COMMAND                  = 0x8021000B,
        WIA_ERROR_INVALID_DRIVER_RESPONSE          = 0x8021000F,
        WIA_ERROR_ITEM_DELETED                     = 0x80210009,
        WIA_ERROR_LAMP_OFF                         = 0x80210017,
        WIA_ERROR_MAXIMUM_PRINTER_ENDORSER_COUNTER = 0x80210021,
        WIA_ERROR_MULTI_FEED                       = 0x80210020,        
        WIA_ERROR_OFFLINE                          = 0x80210005,        
        WIA_ERROR_PAPER_EMPTY                      = 0x80210003,
        WIA_ERROR_PAPER_JAM                        = 0x80210002,
        WIA_ERROR_PAPER_PROBLEM                    = 0x80210004,
        WIA_ERROR_WARMING_UP                       = 0x80210007,
        WIA_ERROR_USER_INTERVENTION                = 0x80210008,
        WIA_S_NO_DEVICE_AVAILABLE                  = 0x80210015
    }

    public class ExceptionWIA: COMException
    {
        /// <summary>
        /// Only the constructors set this and only CodeErreur reads it. It is the sole copy of the
        /// code, because the base constructor receives just the message.
        /// </summary>
        private CodeErreurWIA m_CodErr;

        /// <summary>
        /// Shared by every instance and filled once by the static constructor. After that it is
        /// only read, keyed by enum value.
        /// </summary>
        private static SortedDictionary<CodeErreurWIA, string> s_TabLib;

        static ExceptionWIA()
        {
            // Indexer assignment is used rather than Add, so a repeated key would overwrite
            // instead of throwing. Each of the 20 enum members gets exactly one text.
            s_TabLib = new SortedDictionary<CodeErreurWIA, string>();
            s_TabLib[CodeErreurWIA.WIA_ERROR_BUSY]                             = "Le périphérique est occupé.\nFermez toutes les applications qui utilisent cet appareil ou attendre qu'elle se termine, puis essayez à nouveau.";
            s_TabLib[CodeErreurWIA.WIA_ERROR_COVER_OPEN]                       = "Le capot du périphérique est ouvert.";
            s_TabLib[CodeErreurWIA.WIA_ERROR_DEVICE_COMMUNICATION]             = "La communication avec le dispositif WIA a échoué.\nAssurez-vous que l'appareil est sous tension et connecté à l'ordinateur. Si le problème persiste, déconnectez et reconnectez le périphérique.";
            s_TabLib[CodeErreurWIA.WIA_ERROR_DEVICE_LOCKED]                    = "L'appareil est verrouillé. Fermez toutes les applications qui utilisent cet appareil ou attendre qu'elle se termine, puis essayez à nouveau.";
            s_TabLib[CodeErreurWIA.WIA_ERROR_EXCEPTION_IN_DRIVER]              = "Le pilote de périphérique a généré une exception.";
            s_TabLib[CodeErreurWIA.WIA_ERROR_GENERAL_ERROR]                    = "Une erreur inconnue s'est produite avec le dispositif WIA.";
            s_TabLib[CodeErreurWIA.WIA_ERROR_INCORRECT_HARDWARE_SETTING]       = "L'appareil WIA est mal configurer.";
            s_TabLib[CodeErreurWIA.WIA_ERROR_INVALID_COMMAND]                  = "L'appareil ne prend pas en charge cette commande.";
            s_TabLib[CodeErreurWIA.WIA_ERROR_INVALID_DRIVER_RESPONSE]          = "La réponse du driver n'est pas valide.";
            s_TabLib[CodeErreurWIA.WIA_ERROR_ITEM_DELETED]                     = "Le dispositif WIA a été supprimé. Il n'est plus disponible.";
            s_TabLib[CodeErreurWIA.WIA_ERROR_LAMP_OFF]                         = "La lampe du scanner est hors tension.";
            // These two texts are in English, unlike the others.
            s_TabLib[CodeErreurWIA.WIA_ERROR_MAXIMUM_PRINTER_ENDORSER_COUNTER] = "A scan job was interrupted because an Imprinter/Endorser item reached the maximum valid value for WIA_IPS_PRINTER_ENDORSER_COUNTER, and was reset to 0.";
            s_TabLib[CodeErreurWIA.WIA_ERROR_MULTI_FEED]                       = "A scan error occurred because of a multiple page feed condition";
            s_TabLib[CodeErreurWIA.WIA_ERROR_OFFLINE]                          = "L'appareil est déconnecté. Assurez-vous que l'appareil est sous tension et connecté à l'ordinateur.";
            s_TabLib[CodeErreurWIA.WIA_ERROR_PAPER_EMPTY]                      = "Il n'y a pas de documents dans le chargeur de documents.";
            s_TabLib[CodeErreurWIA.WIA_ERROR_PAPER_JAM]                        = "Le papier est coincé dans le chargeur de l'appareil.";
            s_TabLib[CodeErreurWIA.WIA_ERROR_PAPER_PROBLEM]                    = "Un problème non spécifié s'est produit avec le chargeur du scanner. ";
            s_TabLib[CodeErreurWIA.WIA_ERROR_WARMING_UP]                       = "L'appareil est en train de chauffer.";
            s_TabLib[CodeErreurWIA.WIA_ERROR_USER_INTERVENTION]                = "Il y a un problème avec le périphérique WIA";
            s_TabLib[CodeErreurWIA.WIA_S_NO_DEVICE_AVAILABLE]                  = "Aucun scanner n'a été trouvé.\nAssurez-vous que l'appareil est en ligne, connecté à l'ordinateur,\net a le bon pilote installé sur le PC.";
        }


        /// <summary>
        /// GetLibelle runs before the base constructor to build the message. An unlisted code gets
        /// the general-error text, but m_CodErr still keeps the original value.
        /// </summary>
        public ExceptionWIA(CodeErreurWIA CodErr) : base(GetLibelle(CodErr))
        {
            m_CodErr = CodErr;
        }

        /// <summary>
        /// The caller's text is used as given, and the code is not checked against the table.
        /// </summary>
        public ExceptionWIA(CodeErreurWIA CodErr, string Message) : base(Message)
        {
            m_CodErr = CodErr;
        }

        public static string GetLibelle(CodeErreurWIA Code)
        {
            // For example, (CodeErreurWIA)0x80210099 is not a key, so the general-error text comes
            // back instead of a KeyNotFoundException from the indexer.
            if (!s_TabLib.ContainsKey(Code))
            {
                return s_TabLib[CodeErreurWIA.WIA_ERROR_GENERAL_ERROR];
            }
            else
            {
                return s_TabLib[Code];
            }
        }

        public CodeErreurWIA CodeErreur { get { return m_CodErr; } }
        public override string ToString()
        {
            StringBuilder Sb = new StringBuilder();
            // Concatenating the enum prints the member name, such as WIA_ERROR_PAPER_JAM, or a
            // plain number for an unlisted code. TargetSite is null if the exception was never
            // thrown, which leaves Source empty.
            Sb.AppendLine("[Exception] Code    : " + this.CodeErreur);
            Sb.AppendLine("            Source  : " + this.TargetSite);
            Sb.AppendLine("            Message : " + this.Message);
            // The stack trace and inner exception are left out, unlike the base ToString.
            return Sb.ToString();
        }
    }
}
