using System;
using System.Collections.Generic;
using System.IO;
using LibDMP.Tools;
using LibDMP.DLL;
using LibDMP.Trace_Exception;


namespace LibDMP.Trace_Exception
{
	/// <summary>
	/// Test et trace du bon fonctionnement
	/// </summary>
	public static class TraceDMP
	{
		/// <summary>
		/// Le niveau de trace
		/// </summary>
		public enum Niveau : ushort
		{
			/// <summary>
			/// Declaration order sets the numeric values, and the trace methods compare levels with
			/// &lt; and &gt;=, so new levels must keep DESACTIVE lowest and MAXIMUM highest.
			/// </summary>
			DESACTIVE, MINIMUM, NORMAL, MAXIMUM
		};

		public static String FICHIER_CONFIG = "trace_dmp.ini";
		public static String FICHIER_SORTIE = "trace_dmp.log";
		/// <summary>
		/// These paths are resolved once, when the class is first used, from the resources folder
		/// known at that moment. A later Chargement does not move them. Before Chargement there is
		/// no resources folder: the paths stay null and tracing stays disabled.
		/// </summary>
		static private String s_fichierConfig = Lib.EstChargee ? Lib.CreerCheminRessource(FICHIER_CONFIG) : null;
		static private String s_fichierSortie = Lib.EstChargee ? Lib.CreerCheminRessource(FICHIER_SORTIE) : null;

		static private Niveau s_Niveau = Niveau.DESACTIVE;

		//La table de Trace
		static SortedDictionary<String, Niveau> s_MTraceLevel = new SortedDictionary<String,Niveau>();

		//Pour positionner la zone entrée/ X / Ouput
		private static bool s_estCommentaire = false;
		/// <summary>
		/// Set by the last TraceFct call. After a return trace ("&lt;-") it is false, so TraceCom
		/// writes nothing until the next call trace.
		/// </summary>
		private static bool s_estDansFonction = false;

		static TraceDMP()
		{
			// Tracing is configured automatically on first use. Calling InitTraceDMP again rereads
			// the file and starts a new log.
			InitTraceDMP();
		}

		/// <summary>
		/// Initialise la trace des fonctions en lisant le fichier de conf
		/// </summary>
		public static void InitTraceDMP()
		{
			// With no config file, everything stays disabled and the existing log file is not
			// deleted.
			s_Niveau = Niveau.DESACTIVE;
			//Vide la table
			s_MTraceLevel.Clear();

			//Si pas de fichier de conf alors arret
			if(s_fichierConfig == null || !File.Exists(s_fichierConfig))
				return;

			//On efface le fichier de trace
			File.Delete(s_fichierSortie);

			// Only lines after a "[trace]" header count. Each must be exactly "name level",
			// separated by one space; any other line is ignored. A repeated name makes Add throw,
			// and the empty catch then ends reading, keeping the entries already added.
			StreamReader Sr = null;
			try
			{
				//On ouvre le fichier de conf
				Sr = new StreamReader(new FileStream(s_fichierConfig, FileMode.Open, FileAccess.Read));

				//on lit les lignes une a une
				while (!Sr.EndOfStream)
				{
					//Lit une ligne
					String ligne = Sr.ReadLine().Trim().ToLower();
					//Si la ligne contient un sous titre
					if (ligne.Equals("[trace]"))
					{		
						//On lit les lignes jusqu'à la fin du fichier
						while (!Sr.EndOfStream)
						{
							//On lit une ligne
							ligne = Sr.ReadLine().Trim().ToLower();
							//On découpe
							string[] tab= ligne.Split(' ');
							//Format Comp Niveau
							if(tab.Length==2)
							{
								//On transforme le niveau de texte en predefini
								Niveau niv = (Niveau) Enum.Parse(typeof(Niveau), tab[1], true);
								//On ajoute au tableau
								s_MTraceLevel.Add(tab[0], niv);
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
				if (Sr != null)
					Sr.Close();
			}
		}

		/// <summary>
		/// Renvoi le niveau de trace à appliquer d'une fonction
		/// </summary>
		/// <param name="NomFct">Nom de la fonction dont on veut savoir le niveau de trace</param>
		/// <returns></returns>
		public static Niveau GetTraceLevel(String NomFct)
		{
			// Keys were stored in lower case, so lookups ignore the case of the function name.
			if(s_MTraceLevel.ContainsKey(NomFct.ToLower()))
				return s_MTraceLevel[NomFct.ToLower()];
			return Niveau.DESACTIVE;
		}

		/// <summary>
		/// Permet de tracer l'appelle d'une fonction
		/// </summary>
		/// <param name="NomFct">Nom de la fonction appelée</param>
		/// <param name="isAppel">true pour l'appel false pour le retour</param>
		public static void TraceFct(String NomFct, bool isAppel)
		{			
			//On recupère le niveau de trace
			s_Niveau=GetTraceLevel(NomFct);
			//Si niveau inferieur à minimum on sort
			if(s_Niveau<Niveau.MINIMUM)
				return;

			// s_Niveau is shared state. TraceFctArg and TraceCom use the level of whichever
			// function last called TraceFct, not their own caller's level.
			s_estDansFonction=isAppel;

			String date = DateTime.Now.ToString("dd/MM/yy HH:mm");
			String mess = isAppel?" -> ":" <- ";

			//premier on n'est pas dans un commentaire
			s_estCommentaire=false;

			//On ouvre le stream
			StreamWriter Sw = new StreamWriter(s_fichierSortie, true);

			//On ecrit la trace dans le fichier
			Sw.WriteLine(date + mess + NomFct.ToUpper());
			//On ferme le flux
			Sw.Close();
		}

		/// <summary>
		/// Permet de tracer les arguments d'entrée d'une fct
		/// </summary>
		/// <param name="isAppel">true pour les arguments d'entrée false pour les argument en sortie</param>
		/// <param name="tabArgs">Le tableau d'arguments</param>
		public static void TraceFctArg(bool isAppel, params Object[] tabArgs)
		{
			//Si le niveau est inf a normal on sort
			if(s_Niveau<Niveau.NORMAL)
				return;

			//Si le tableau n'est pas vide
			if(tabArgs.Length!=0)
			{
				//premier on n'est pas dans un commentaire
				s_estCommentaire=false;

				//On ouvre le stream
				StreamWriter Sw = new StreamWriter(s_fichierSortie, true);

				//On ecrit les arguments dans le fichier
				Sw.WriteLine(isAppel?"\tEntrée:":"\tSortie:");

				EcrireArgs(Sw,tabArgs);

				//On ferme le flux
				Sw.Close();

			}
		}

		/// <summary>
		/// Permet de tracer les commentaires au sein d'une fonction
		/// </summary>
		/// <param name="TabObj">Tableau des paramètres</param>
		public static void TraceCom(params Object[] TabObj)
		{
			//Si le niveau est inf a maximum on sort
			if(s_Niveau<Niveau.MAXIMUM || !s_estDansFonction)
				return;

			//On ouvre le stream
			StreamWriter Sw = new StreamWriter(s_fichierSortie, true);

			//Pas encore de titre ?
			if(!s_estCommentaire)
			{
				//On ecrit le titre dans le fichier
				Sw.WriteLine("\tCommentaire:");
				// The "Commentaire:" header is written once per block of comments. Any other trace
				// output resets the flag, so the next comment starts a new header.
				s_estCommentaire=true;
			}

			//On ecrit les arguments dans le fichier
			foreach (Object Com in TabObj)
				Sw.WriteLine("\t\t# " + Com);

			//On ferme le flux
			Sw.Close();

		}

		/// <summary>
		/// Permet de tracer les erreurs dans le journal
		/// </summary>
		/// <param name="e">Exception à tracer</param>
		public static void TraceExc(Exception e)
		{
			//Si aucune trace n'est configurée on sort
			if(s_MTraceLevel.Count==0)
				return;

			//premier on n'est pas dans un commentaire
			s_estCommentaire=false;
			//On ouvre le stream
			StreamWriter Sw = new StreamWriter(s_fichierSortie, true);
			//On trace
			Sw.WriteLine(e);
			//On ferme le flux
			Sw.Close();
		}

		/// <summary>
		/// Ecrit un tableau dans un Stream Writer
		/// </summary>
		/// <param name="Sw">StreamWriter dans lequel on ecrit</param>
		/// <param name="tabArgs">Tableau contenant les arguments à écrire</param>
		private static void EcrireArgs(StreamWriter Sw, params Object[] tabArgs)
		{
			// Null arguments are skipped silently. Entite values are written without the "#"
			// prefix, and arrays are flattened recursively. For example, {1, {2, 3}} produces
			// three "#" lines.
			foreach (Object Arg in tabArgs)
			{	
				if(Arg!=null)
				{					
					if(Arg is Entite)
					{
						Sw.WriteLine(Arg.ToString());
					}
					else if (Arg.GetType().IsArray)
					{
						foreach (Object Obj in (Array)Arg)
							EcrireArgs(Sw,Obj);
					}
					else
					{
						//On ecrit les arguments dans le fichier
						Sw.WriteLine("\t\t# " + Arg.ToString());
						Sw.WriteLine();
					}
				}
			}
		}
	}
}
