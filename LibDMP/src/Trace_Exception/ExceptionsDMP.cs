/*
 * Defines the DMP exception type, which carries an error code and takes its message either from a
 * static code-to-label table or from a string given by the caller. The static constructor fills
 * that table before the type is first used, and GetLibelle falls back to the UNKNOW_ERR label for
 * any code missing from it. Both instance constructors store the code and then pass the finished
 * instance to TraceDMP.TraceExc, so each exception is traced when it is created, even if it is
 * never thrown. ToString swaps the default output for a short block with the code, target site and
 * message.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace LibDMP.Trace_Exception{ 
	/// <summary>
	/// Contient la classe décrivant les exceptions propres au DMP.
	/// </summary>
    public class ExceptionsDMP : ApplicationException {
        /// <summary>
        /// Code d'erreur associé à l'exception lancée.
        /// </summary>
        private CodeErreurDMP m_CodErr;

        /// <summary>
        /// Table de correspondance entre les codes d'erreur du DMP et les libelles.
        /// </summary>
        private static SortedDictionary<CodeErreurDMP, string> s_TabLib = new SortedDictionary<CodeErreurDMP, string>();

        /// <summary>
        /// Constructeur à partir d'un code erreur.
        /// </summary>
        /// <param name="CodErr">Code d'erreur associé à l'exception.</param>
        public ExceptionsDMP(CodeErreurDMP CodErr)
            : base(GetLibelle(CodErr)) {
            // The code is stored before tracing, so the instance handed to TraceDMP already
            // carries it; the message was set earlier by the base call, which runs GetLibelle
            // before this body.
            m_CodErr = CodErr;

            TraceDMP.TraceExc(this);
        }

        /// <summary>
        /// Constructeur à partir d'un code erreur et d'un message complet.
        /// </summary>
        /// <param name="CodErr">Code d'erreur associé à l'exception.</param>
        /// <param name="Message">Message d'erreur.</param>
        public ExceptionsDMP(CodeErreurDMP CodErr, string Message)
            : base(Message) {
            // Same order as the other constructor, but the message is taken exactly as given and
            // the label table is not consulted.
            m_CodErr = CodErr;

            TraceDMP.TraceExc(this);
        }

        /// <summary>
        /// Runs once, before the first static member access or instance creation, so the table is
        /// always filled by the time GetLibelle reads it. Indexer assignment means a repeated key
        /// would overwrite the earlier label instead of throwing.
        /// </summary>
        static ExceptionsDMP() {
	        s_TabLib[CodeErreurDMP.PAS_ERREUR			] = "Aucune erreur.";
	        s_TabLib[CodeErreurDMP.ERR_MEM				] = "Erreur liee a la memoire.";
	        s_TabLib[CodeErreurDMP.ERR_POINTEUR		    ] = "Pointeur invalide.";
	        s_TabLib[CodeErreurDMP.ERR_PARAM			] = "Parametre invalide.";
	        s_TabLib[CodeErreurDMP.ERR_TAILLE_BUFFER	] = "Buffer trop petit.";
	        s_TabLib[CodeErreurDMP.ERR_FICH_INEXISTANT	] = "Fichier introuvable.";
	        s_TabLib[CodeErreurDMP.ERR_REP_INEXISTANT	] = "Dossier introuvable.";
	        s_TabLib[CodeErreurDMP.ERR_REPONSE			] = "La reponse renvoyee par le serveur DMP n'est pas celle attendue.";
	        s_TabLib[CodeErreurDMP.ERR_DLL				] = "Cette fonction requiert un chargement de la DLL.";
	        s_TabLib[CodeErreurDMP.ERR_INVOC			] = "Une erreur liee au concept de reflexion est survenue.";
	        s_TabLib[CodeErreurDMP.TOO_MANY_FILE		] = "Trop de fichiers à envoyer.";
	        s_TabLib[CodeErreurDMP.ERR_ADMIN_LOCAL		] = "Vous n'êtes pas administateur du système.";
	        s_TabLib[CodeErreurDMP.ERR_KEY_DIFF			] = "Les cles sont differentes.";
	        s_TabLib[CodeErreurDMP.ERR_SYNCHRO_TIME		] = "La synchronisation de l'horloge Windows est impossible.";
            s_TabLib[CodeErreurDMP.ERR_GENERAL_WEBSERVICE] = "La connexion avec le serveur de Welnovo n'a pas pu être établie.";
	        s_TabLib[CodeErreurDMP.PROP_MISSING			] = "Propriete inexistante.";
	        s_TabLib[CodeErreurDMP.PROP_INVALID			] = "Propriete invalide.";
	        s_TabLib[CodeErreurDMP.AS_CLOSED			] = "Il est necessaire d'ouvrir une session AS.";
	        s_TabLib[CodeErreurDMP.AS_INVALID_CARD_TYPE	] = "Type de carte non autorise a acceder au DMP.";
	        s_TabLib[CodeErreurDMP.ERR_H_FILE_FORMAT	] = "Format de l'en-tete du fichier invalide.";
	        s_TabLib[CodeErreurDMP.ERR_B_FILE_FORMAT	] = "Format du corps du fichier invalide.";
	        s_TabLib[CodeErreurDMP.ERR_H_NEED_KEY		] = "Cle non repertoriee dans la table.";
	        s_TabLib[CodeErreurDMP.ERR_H_NEED_VAL		] = "Valeur non repertoriee dans la table.";
	        s_TabLib[CodeErreurDMP.ERR_TABLE			] = "Table introuvable.";
	        s_TabLib[CodeErreurDMP.ERR_CERTIF_STORE		] = "Impossible de charger les certificats du magasin.";
	        s_TabLib[CodeErreurDMP.INVALID_CERTIF		] = "Le certicat est invalide.";
	        s_TabLib[CodeErreurDMP.INVALID_SERVER_CERTIF] = "Le certicat server est invalide.";
	        s_TabLib[CodeErreurDMP.REVOKED_SERVER_CERTIF] = "Le certificat server est révoqué.";
	        s_TabLib[CodeErreurDMP.INVALID_CDA_VALUE	] = "La structure Xml du document CDA est invalide.";
	        s_TabLib[CodeErreurDMP.MISSING_NODE			] = "Une balise du CDA est introuvable.";
	        s_TabLib[CodeErreurDMP.MISSING_ATTRIBUTE	] = "Un attribut du CDA est introuvable.";
	        s_TabLib[CodeErreurDMP.INVALID_CDA_TYPE		] = "Type de CDA invalide.";
	        s_TabLib[CodeErreurDMP.TOO_MANY_CDA			] = "Nombre de CDA invalide pour un acte de niveau 3.";
	        s_TabLib[CodeErreurDMP.ERR_XADES_SIGNATURE	] = "Echec dans la generation de la signature Xades du lot de soumission.";
	        s_TabLib[CodeErreurDMP.INVALID_NIVEAU_ACTE	] = "La composition du tableau de documents CDA est invalide.";
	        s_TabLib[CodeErreurDMP.INVALID_TYPE_ACTE	] = "Le type d'acte renseigne est invalide.";
	        s_TabLib[CodeErreurDMP.INVALID_CARD			] = "Carte invalide (les NIR ne concordent pas).";
	        s_TabLib[CodeErreurDMP.UNDEF_CONCEPT_VALUE	] = "Situation inexistante.";
	        s_TabLib[CodeErreurDMP.UNSET_CONCEPT_VALUE	] = "Situation non renseignee.";
			s_TabLib[CodeErreurDMP.NO_RIGHT_ERROR       ] = "Vous ne disposez pas des droits nécessaire pour acceder à cette fonctionnalité.";
			s_TabLib[CodeErreurDMP.EXPIRED_ERROR        ] = "Votre contrat pour l'accès au DMP est expiré.";
			s_TabLib[CodeErreurDMP.INVALID_QUERY        ] = "La requête est invalide.";
			s_TabLib[CodeErreurDMP.NOT_AVAIABLE         ] = "Service indisponible.";
			s_TabLib[CodeErreurDMP.EXPIRED_DEMO         ] = "Votre période d'évaluation est terminée.";
            s_TabLib[CodeErreurDMP.NOT_EXPIRED          ] = "Vous n'avez pas de contrat pour accéder au DMP.";
			// This entry must remain: GetLibelle's fallback reads it directly, so without it any
			// unlisted code would raise KeyNotFoundException while the exception is being built.
			s_TabLib[CodeErreurDMP.UNKNOW_ERR			] = "Erreur inconnue.";
        }

        /// <summary>
        /// Renvoi le libelle associé à un code d'erreur.
        /// </summary>
        /// <param name="CodErr">Code d'erreur du Dmp.</param>
        /// <returns>Retourne le libelle correspondant au code d'erreur passé en paramètre</returns>
        public static string GetLibelle(CodeErreurDMP CodErr) {
	        // Checks for the key before reading it, so an enum member added later without a label
	        // gets "Erreur inconnue." instead of an exception; for example, ERR_PARAM gives
	        // "Parametre invalide." while an unlisted code gives the fallback text.
	        if(s_TabLib.ContainsKey(CodErr))  
		        return s_TabLib[CodErr];
	        else
		        return s_TabLib[CodeErreurDMP.UNKNOW_ERR];
        }

        /// <summary>
        /// Accesseur au code d'erreur associé à l'exception.
        /// </summary>
        public CodeErreurDMP CodeErreur {
            // Read-only; it is set only by the constructors.
            get { return m_CodErr; }
        }

        /// <summary>
        /// Convertie l'instance en chaine de caractère.
        /// </summary>
        /// <returns>Retourne la représentation de l'instance en chaine</returns>
        public override string ToString() {
	        // Builds three lines; the code is shown as the enum member name, for example
	        // "ERR_PARAM", or as its number if the value has no name. Stack trace and inner
	        // exception are not included.
	        StringBuilder b = new StringBuilder();
	        b.AppendLine("[Exception] Code    : " + CodeErreur);
	        // TargetSite stays null until the exception has been thrown, so for an instance that
	        // was only created the Source line ends empty.
	        b.AppendLine("            Source  : " + this.TargetSite);
	        b.AppendLine("            Message : " + this.Message);

	        // Each AppendLine adds a line break, so the returned text ends with one.
	        return b.ToString();
        }
    }
}
