/*
 * Holds a set of named properties, with every key folded to lower case by each accessor. Typed
 * reads convert the stored value through Convertir and, on failure, either throw ExceptionsSCOR or
 * return a caller's default. A value can itself be an Entite, which builds a tree. ToString and
 * ToStringMinimum dump that tree recursively through Ecrire, and LibererEntite walks it. Any new
 * accessor must also lower-case the key, or it will not find stored entries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using LibSCOR.Trace_Exception;

namespace LibSCOR.Tools
{
    //..........................................................
    //..........................................................
    public class Entite
    {
        // Les clés sont stockées en minuscules : "Nb" et "nb" désignent la même propriété.
        protected Dictionary<string, object> m_MapProps;

        //******************************************************
        //******************************************************
        public virtual object GetProp(string Cle)
        {
            Cle = Cle.ToLower();
            object O;
            // A missing key throws ERR_PROP_INTROUVABLE, with the lowered key in the message. A
            // present key holding null returns null.
            if (!m_MapProps.TryGetValue(Cle, out O)) throw new ExceptionsSCOR(CodeErreurSCOR.ERR_PROP_INTROUVABLE, "Propriete " + Cle + " inexistante.");
            return O;
        }
        //******************************************************
        //******************************************************
        public virtual T GetProp<T>(string Cle)
        {
            Cle = Cle.ToLower();
            // A missing key still surfaces as ERR_PROP_INTROUVABLE from GetProp. Only conversion
            // failures are rewrapped below as ERR_PROP_INVALIDE, with the original exception text
            // appended.
            object O = GetProp(Cle);
            try
            {
                return Convertir<T>(O);
            }
            catch (Exception E)
            {
                throw new ExceptionsSCOR(CodeErreurSCOR.ERR_PROP_INVALIDE, "Propriete " + Cle + " invalide. " + E);
            }
        }
        //******************************************************
        //******************************************************
        public virtual T GetProp<T>(string Cle, T DefVal)
        {
            Cle = Cle.ToLower();
            object O;
            // Clé absente ou conversion impossible : la valeur par défaut, sans exception.
            if (!m_MapProps.TryGetValue(Cle, out O)) return DefVal;
            try
            {
                return Convertir<T>(O);
            }
            catch (Exception)
            {
                return DefVal;
            }
        }
        //******************************************************
        //******************************************************
        static T Convertir<T>(object O)
        {
            // Une sous-entité demandée sous un autre type donne le texte de son pointeur IUnknown.
            if (O != null && O.GetType() == typeof(Entite) && typeof(T) != typeof(Entite))
                O = Marshal.GetIUnknownForObject(O).ToString();
            // Enums go through ToString and then Enum.Parse, so both a stored 2 and a stored
            // member name parse. A null value throws here and ends up as ERR_PROP_INVALIDE or as
            // the caller's default.
            if (typeof(T).IsEnum)
                return (T)Enum.Parse(typeof(T), O.ToString());
            // Other types use Convert.ChangeType. For example, a stored string "12" read as int
            // gives 12, while "abc" throws a FormatException.
            return (T)Convert.ChangeType(O, typeof(T));
        }
        //******************************************************
        //******************************************************
        public virtual void SetProp(string Cle, object Val)
        {
            Cle = Cle.ToLower();
            // Remove followed by Add replaces an existing value, so SetProp never throws on a
            // repeated key.
            if (Contient(Cle))
                m_MapProps.Remove(Cle);
            m_MapProps.Add(Cle, Val);
        }

        //******************************************************
        //******************************************************
        public string ListeProprietes
        {
            get
            {
                StringBuilder Prop = new StringBuilder();
                // Keys are joined with ';' in dictionary order and the last separator is cut off.
                // For example, keys nom and age give "nom;age", and an empty map gives an empty
                // string.
                if (m_MapProps.Count != 0)
                {
                    foreach (string Key in m_MapProps.Keys)
                        Prop.AppendFormat("{0};", Key);
                    Prop.Remove(Prop.Length - 1, 1);
                }
                return Prop.ToString();
            }
        }

        //******************************************************
        //******************************************************
        public bool Contient(string Cle)
        {
            // The key is lower-cased like in every other accessor, so Contient("Nom") and
            // Contient("nom") agree.
            return m_MapProps.ContainsKey(Cle.ToLower());
        }

        //******************************************************
        //******************************************************
        public override string ToString()
        {
            StringBuilder O = new StringBuilder();
            // Starts at level 2 of Utils.Indent, which is the indentation TraceSCOR gets when it
            // writes an Entite argument through ToString.
            Ecrire(this, O, 2);
            return O.ToString();
        }
        //******************************************************
        // Le même dump, sans l'indentation de la trace.
        //******************************************************
        public string ToStringMinimum()
        {
            StringBuilder O = new StringBuilder();
            Ecrire(this, O, 0);
            return O.ToString();
        }
        //**************************************************************************
        //**************************************************************************
        public static void LibererEntite(Entite Handle, bool Recursif = true)
        {
            // A null handle does nothing.
            if (Handle != null)
            {
                // Only direct values whose exact type is Entite are followed; with Recursif false,
                // sub-entities are left untouched.
                if (Recursif)
                {
                    // On libere récursivement toutes les sous_entites qui sont incluses
                    foreach (object Obj in Handle.m_MapProps.Values)
                        if (Obj != null && Obj.GetType() == typeof(Entite)) LibererEntite((Entite)Obj, true);
                }
                IntPtr IUnk = Marshal.GetIUnknownForObject(Handle);
                while (Marshal.Release(IUnk) > 0)
                { };
            }
        }
        //******************************************************
        //******************************************************
        public Entite()
        {
            // Each instance gets its own empty map; every accessor depends on it being non-null.
            m_MapProps = new Dictionary<string, object>();
        }

        //******************************************************
        //******************************************************
        void Ecrire(Entite Ent, StringBuilder Sb, int Niveau)
        {
            // Each entry becomes one line: "# key = value", "# key => null", or "# key =>"
            // followed by the nested entity's lines one level deeper.
            foreach (KeyValuePair<string, object> Item in Ent.m_MapProps)
            {
                if (Item.Value == null)
                    Sb.AppendFormat("{0}# {1} => null\n", Utils.Indent(Niveau), Item.Key);
                else if (Item.Value.GetType() == typeof(Entite))
                {
                    // Only values of the exact type Entite are expanded here. A subclass instance
                    // falls to the last branch and prints through its own ToString.
                    Sb.AppendFormat("{0}# {1} =>\n", Utils.Indent(Niveau), Item.Key);
                    Ecrire((Entite)Item.Value, Sb, Niveau + 1);
                }
                else
                {
                    Sb.AppendFormat("{0}# {1} = {2}\n", Utils.Indent(Niveau), Item.Key, Item.Value);
                }
            }
        }
    }
}
