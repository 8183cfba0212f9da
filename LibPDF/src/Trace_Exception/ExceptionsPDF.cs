/*
 * Exception for the PDF library that carries a CodeErreurPDF. Its message is looked up in a static
 * label table that the static constructor fills once.
 */
using System;
using System.Collections.Generic;

namespace LibPDF.Trace_Exception
{
    /// <summary>
    /// Exception that carries a CodeErreurPDF; its message is the code's label.
    /// </summary>
    public class ExceptionsPDF : ApplicationException
    {
        #region - ATTRIBUTS
        private CodeErreurPDF m_CodErr;
        #endregion

        public ExceptionsPDF( CodeErreurPDF CodErr )
            : base( GetLibelle( CodErr ) )
        {
            m_CodErr = CodErr;
        }

        #region - CLASSE
        static SortedDictionary<CodeErreurPDF, string> s_TabLib;

        static ExceptionsPDF()
        {
            s_TabLib = new SortedDictionary<CodeErreurPDF, string>();

            s_TabLib[CodeErreurPDF.SUCCES] = "Aucune erreur.";
            s_TabLib[CodeErreurPDF.SIGNATURE_INTROUVABLE] = "Le fichier de la signature est introuvable.";
        }

        public static string GetLibelle( CodeErreurPDF CodErr )
        {
            // There is no fallback here: a code without a label throws KeyNotFoundException. The
            // constructor calls this method, so it throws the same way, and every code used must
            // have a line in the static constructor.
            return s_TabLib[CodErr];
        }
        #endregion

        #region - PROPRIETES
        public CodeErreurPDF CodeErreur { get { return m_CodErr; } }
        #endregion
    }
}
