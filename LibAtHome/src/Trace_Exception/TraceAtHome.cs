/*
 * Writes an optional text trace of calls, arguments, comments and exceptions, enabled per function
 * name by a [trace] section in trace_athome.ini. Both file paths are resolved once, when the type
 * is first used, through Lib.CreerCheminRessource. They therefore point at the resources folder
 * only if the library was loaded by then, and later changes to FICHIER_CONFIG or FICHIER_SORTIE
 * have no effect. TraceFct must run first for a function: it stores that function's level in
 * shared state, which TraceFctArg and TraceCom then read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LibAtHome.DLL;
using LibEntite.Tools;

namespace LibAtHome.Trace_Exception
{
    public static class TraceAtHome
    {
        /// <summary>
        /// Levels are compared by order: NORMAL adds argument dumps and MAXIMUM adds comments.
        /// </summary>
        public enum Niveau : ushort { DESACTIVE = 0, MINIMUM = 1, NORMAL = 2, MAXIMUM = 3 }

        public static string FICHIER_CONFIG = "trace_athome.ini";
        public static string FICHIER_SORTIE = "trace_athome.log";

        private static string s_fichierConfig;
        private static string s_fichierSortie;

        private static Niveau s_Niveau;
        private static SortedDictionary<string, Niveau> s_MTraceLevel;
        private static bool s_estCommentaire;
        private static bool s_estDansFonction;

        static TraceAtHome()
        {
            s_fichierConfig = Lib.CreerCheminRessource( FICHIER_CONFIG );
            s_fichierSortie = Lib.CreerCheminRessource( FICHIER_SORTIE );

            s_MTraceLevel = new SortedDictionary<string, Niveau>();
            s_estCommentaire = false;
            s_estDansFonction = false;
            InitTraceAtHome();
        }

        /// <summary>
        /// Va chercher dans le fichier de configuration les informations
        /// </summary>
        public static void InitTraceAtHome()
        {
            // State is reset before reading, so calling this again reloads the configuration.
            // Without a config file, every function stays disabled and the old log is kept.
            s_Niveau = Niveau.DESACTIVE;
            s_MTraceLevel.Clear();

            // S'il n'existe pas, on sort...
            if( !File.Exists( s_fichierConfig ) )   return;
            // On supprime le fichier de sortie
            File.Delete( s_fichierSortie );

            StreamReader Sr = null;
            try
            {
                // On ouvre le fichier
                Sr = new StreamReader( new FileStream( s_fichierConfig, FileMode.Open, FileAccess.Read ) );

                while( !Sr.EndOfStream )
                {
                    // Lines are trimmed and lowercased, so the header and function names match
                    // regardless of case. Every line after the header, up to the end of the file,
                    // is read as part of the section.
                    string S = Sr.ReadLine().Trim().ToLower();

                    // On trouve la section
                    if( !S.Equals( "[trace]" ) )    continue;

                    else
                    {
                        while( !Sr.EndOfStream )
                        {
                            S = Sr.ReadLine().Trim().ToLower();
                            // Only lines with exactly two space-separated tokens count, e.g.
                            // "athome_synchropatient 2". Enum.Parse accepts either the level name,
                            // whatever its case, or its number. A bad level or a repeated name
                            // throws and is swallowed below, keeping the levels read before it.
                            string[] TabInfos = S.Split( ' ' );
                            if( TabInfos.Length == 2 )
                            {
                                Niveau NiveauCrt = (Niveau)Enum.Parse( typeof( Niveau ), TabInfos[1], true );
                                s_MTraceLevel.Add( TabInfos[0], NiveauCrt );
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                if( Sr != null )    Sr.Close();
            }

        }

        public static Niveau GetTraceLevel( string NomFct )
        {
            // The name is lowercased to match the keys stored by InitTraceAtHome, and unknown
            // names are treated as disabled.
            if( s_MTraceLevel.ContainsKey( NomFct.ToLower() ) ) return s_MTraceLevel[NomFct.ToLower()];
            return Niveau.DESACTIVE;
        }

        public static void TraceFct( string NomFct, bool isAppel )
        {
            // The level is shared state and stays set for later TraceFctArg and TraceCom calls
            // until the next TraceFct call, even one for another function.
            s_Niveau = GetTraceLevel( NomFct );

            if( s_Niveau <= Niveau.DESACTIVE )  return;
            // Comments are only allowed between an entry trace and the next exit trace.
            s_estDansFonction = isAppel;

            string S = DateTime.Now.ToString( "dd/MM/yy HH:mm" );
            // Each call appends one line made of the time, then " -> " on entry or " <- " on exit,
            // then the upper-cased name, such as ATHOME_SYNCHROPATIENT.
            string S1 = isAppel ? " -> " : " <- ";
            s_estCommentaire = false;

            StreamWriter Sw = new StreamWriter( s_fichierSortie, true );
            Sw.WriteLine( S + S1 + NomFct.ToUpper() );
            Sw.Close();
        }

        public static void TraceFctArg( bool isAppel, params object[] tabArgs )
        {
            // Requires NORMAL or MAXIMUM for the function last passed to TraceFct. An empty
            // argument list writes nothing, not even the header.
            if( s_Niveau < Niveau.NORMAL ) return;

            if( tabArgs.Length != 0 )
            {
                s_estCommentaire = false;
                StreamWriter Sw = new StreamWriter( s_fichierSortie, true );
                try
                {
                    Sw.WriteLine( isAppel ? "\tEntrée:" : "\tSortie:" );
                    EcrireArgs( Sw, tabArgs );
                }
                finally
                {
                    Sw.Close();
                }
            }
        }

        public static void TraceCom( params object[] TabObj )
        {
            if( (s_Niveau < Niveau.MAXIMUM) || !s_estDansFonction )   return;

            StreamWriter Sw = new StreamWriter( s_fichierSortie, true );

            // The Commentaire header is written once per run of consecutive comments. Every other
            // kind of write clears the flag, so the next comment starts a new header.
            if( !s_estCommentaire )
            {
                Sw.WriteLine( "\tCommentaire:" );
                s_estCommentaire = true;
            }
            foreach( object obj in TabObj ) Sw.WriteLine( "\t\t# " + obj );

            Sw.Close();
        }

        public static void TraceExc( Exception e )
        {
            // Exceptions are logged whenever the config lists any function, even one set to level
            // 0, whatever the current level is.
            if (s_MTraceLevel.Count == 0) return;
            s_estCommentaire = false;
            StreamWriter Sw = new StreamWriter( s_fichierSortie, true );

            Sw.WriteLine( e );

            Sw.Close();
        }

        private static void EcrireArgs( StreamWriter Sw, params object[] tabArgs )
        {
            foreach( object obj in tabArgs )
            {
                if( obj == null )   continue;

                // An Entite is written through its own ToString, without the "# " prefix or the
                // trailing blank line.
                if( obj is Entite )
                {
                    Sw.WriteLine( obj.ToString() );
                    continue;
                }
                // Si l'objet est un tableau donc on affiche les info contenues dans le tableau
                if( obj.GetType().IsArray )
                {
                    // Each element is passed on its own, so nested arrays are flattened
                    // recursively and null elements are skipped.
                    foreach( object tabObj in (Array)obj )   EcrireArgs( Sw, tabObj );
                }
                else
                {
                    Sw.WriteLine( "\t\t# " + obj.ToString() );
                    Sw.WriteLine();
                }
            }
        }


    }
}
