/*
 * Writes call traces to a log file next to the DLL, using a per-function level read from the ini
 * file. The static constructor reads it once, and InitTraceSCOR reads it again on demand. Callers
 * bracket a function with TraceFct(name, true) and TraceFct(name, false). That call sets the
 * shared s_Niveau and s_estDansFonction, which TraceFctArg and TraceCom read afterwards, so both
 * always use the level of the last traced function. Each write opens the log in append mode and
 * closes it at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LibSCOR.Tools;

namespace LibSCOR.Trace_Exception
{
    /// <summary>
    /// Trace dans un fichier, pilotée par la section [trace] du fichier ini ("nom_fonction niveau"
    /// par ligne). LibSCOR n'a pas de chargement : l'ini et le log sont dans le dossier de la DLL.
    /// </summary>
    public static class TraceSCOR
    {
        public enum Niveau : ushort { DESACTIVE = 0, MINIMUM = 1, NORMAL = 2, MAXIMUM = 3 }

        /// <summary>
        /// These are bare file names; the static constructor joins them to the DLL folder once, so
        /// changing them after type initialization has no effect.
        /// </summary>
        public static string FICHIER_CONFIG = "trace_scor.ini";
        public static string FICHIER_SORTIE = "trace_scor.log";

        private static string s_fichierConfig;
        private static string s_fichierSortie;

        /// <summary>
        /// Level of the function last passed to TraceFct, shared by all later argument and comment
        /// writes.
        /// </summary>
        private static Niveau s_Niveau;
        private static SortedDictionary<string, Niveau> s_MTraceLevel;
        /// <summary>
        /// True while consecutive TraceCom calls share one "Commentaire:" header; every other kind
        /// of write clears it.
        /// </summary>
        private static bool s_estCommentaire;
        /// <summary>
        /// TraceFct sets this to true on entry and false on exit, but only for functions that have
        /// a level.
        /// </summary>
        private static bool s_estDansFonction;

        static TraceSCOR()
        {
            // Assembly.Location is the path of the loaded DLL, so the ini is looked for beside it
            // and not in the working directory.
            string dossierDLL = Path.GetDirectoryName( typeof( TraceSCOR ).Assembly.Location );
            s_fichierConfig = Path.Combine( dossierDLL, FICHIER_CONFIG );
            s_fichierSortie = Path.Combine( dossierDLL, FICHIER_SORTIE );

            s_MTraceLevel = new SortedDictionary<string, Niveau>();
            s_estCommentaire = false;
            s_estDansFonction = false;
            InitTraceSCOR();
        }

        /// <summary>
        /// Va chercher dans le fichier de configuration les informations
        /// </summary>
        public static void InitTraceSCOR()
        {
            // Reset first, so a second call starts from an empty table and traces nothing if the
            // ini is gone.
            s_Niveau = Niveau.DESACTIVE;
            s_MTraceLevel.Clear();

            // S'il n'existe pas, on sort...
            if( !File.Exists( s_fichierConfig ) )   return;
            // On supprime le fichier de sortie
            File.Delete( s_fichierSortie );

            StreamReader Sr = null;
            try
            {
                // The ini is opened read-only.
                Sr = new StreamReader( new FileStream( s_fichierConfig, FileMode.Open, FileAccess.Read ) );

                while( !Sr.EndOfStream )
                {
                    string S = Sr.ReadLine().Trim().ToLower();

                    // On trouve la section
                    if( !S.Equals( "[trace]" ) )    continue;

                    // This inner loop reads to the end of the file, so every later line belongs to
                    // the [trace] section. That includes lines under other headers that happen to
                    // split into two words.
                    while( !Sr.EndOfStream )
                    {
                        S = Sr.ReadLine().Trim().ToLower();
                        string[] TabInfos = S.Split( ' ' );
                        // Only lines of exactly two space-separated tokens count. Blank lines,
                        // one-word headers and lines with extra spaces are skipped.
                        if( TabInfos.Length == 2 )
                        {
                            // Enum.Parse accepts the numeric form: for example, "foo 2" maps foo
                            // to NORMAL. Any parse failure jumps to the empty catch and stops
                            // loading, keeping the entries added so far.
                            Niveau NiveauCrt = (Niveau)Enum.Parse( typeof( Niveau ), TabInfos[1] );
                            // Add throws on a repeated function name, which also ends loading with
                            // the entries read up to that point.
                            s_MTraceLevel.Add( TabInfos[0], NiveauCrt );
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Closing in finally releases the ini even when parsing stopped on an exception.
                if( Sr != null )    Sr.Close();
            }
        }

        public static Niveau GetTraceLevel( string NomFct )
        {
            // The lookup ignores case because both the stored names and this key are lower-cased.
            // A function that is not listed gets DESACTIVE.
            if( s_MTraceLevel.ContainsKey( NomFct.ToLower() ) ) return s_MTraceLevel[NomFct.ToLower()];
            return Niveau.DESACTIVE;
        }

        public static void TraceFct( string NomFct, bool isAppel )
        {
            // This overwrites the shared level even for untraced functions, which silences
            // TraceFctArg and TraceCom until the next traced TraceFct.
            s_Niveau = GetTraceLevel( NomFct );

            if( s_Niveau <= Niveau.DESACTIVE )  return;
            // Set only after the level check, so an untraced call leaves the previous in-function
            // state as it was.
            s_estDansFonction = isAppel;

            string S = DateTime.Now.ToString( "dd/MM/yy HH:mm" );
            string S1 = isAppel ? " -> " : " <- ";
            s_estCommentaire = false;

            StreamWriter Sw = new StreamWriter( s_fichierSortie, true );
            // Each line holds a timestamp to the minute, then " -> " on entry or " <- " on exit,
            // then the function name in upper case.
            Sw.WriteLine( S + S1 + NomFct.ToUpper() );
            Sw.Close();
        }

        public static void TraceFctArg( bool isAppel, params object[] tabArgs )
        {
            // Arguments need level NORMAL or higher; an empty argument list writes nothing, not
            // even the header.
            if( s_Niveau < Niveau.NORMAL ) return;

            if( tabArgs.Length != 0 )
            {
                s_estCommentaire = false;
                StreamWriter Sw = new StreamWriter( s_fichierSortie, true );

                // The header reads Entrée for a call's inputs and Sortie for its outputs.
                Sw.WriteLine( isAppel ? "\tEntrée:" : "\tSortie:" );
                EcrireArgs( Sw, tabArgs );

                Sw.Close();
            }
        }

        public static void TraceCom( params object[] TabObj )
        {
            // Comments need level MAXIMUM and an open function, meaning a traced TraceFct entry
            // not yet followed by its exit.
            if( (s_Niveau < Niveau.MAXIMUM) || !s_estDansFonction )   return;

            StreamWriter Sw = new StreamWriter( s_fichierSortie, true );

            if( !s_estCommentaire )
            {
                Sw.WriteLine( "\tCommentaire:" );
                s_estCommentaire = true;
            }
            // Each object gets its own "# " line under the single header.
            foreach( object obj in TabObj ) Sw.WriteLine( "\t\t# " + obj.ToString() );

            Sw.Close();
        }

        public static void TraceExc( Exception e )
        {
            // Exceptions are logged whenever the ini listed at least one function, whatever the
            // current level.
            if (s_MTraceLevel.Count == 0) return;
            s_estCommentaire = false;
            StreamWriter Sw = new StreamWriter( s_fichierSortie, true );

            // WriteLine writes the exception's ToString, so an ExceptionsSCOR appears in its
            // three-line form.
            Sw.WriteLine( e );

            Sw.Close();
        }

        private static void EcrireArgs( StreamWriter Sw, params object[] tabArgs )
        {
            foreach( object obj in tabArgs )
            {
                // Null arguments are skipped without writing a line.
                if( obj == null )   continue;

                if( obj is Entite )
                {
                    // An Entite prints its full indented dump.
                    Sw.WriteLine( obj.ToString() );
                    continue;
                }
                // Si l'objet est un tableau donc on affiche les info contenues dans le tableau
                if( obj.GetType().IsArray )
                {
                    // Arrays are flattened by recursing on each element, so nested arrays and
                    // Entite elements get the same handling as top-level arguments.
                    foreach( object tabObj in (object[])obj )   EcrireArgs( Sw, tabObj );
                }
                else
                {
                    Sw.WriteLine( "\t\t# " + obj.ToString() );
                    // A blank line follows every scalar argument.
                    Sw.WriteLine();
                }
            }
        }
    }
}
