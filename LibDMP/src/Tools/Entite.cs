/*
 * Maps lower-cased string keys to objects stored as given and converts them only when read.
 * GetProp<T> uses Enum.Parse for enum types and Convert.ChangeType for the rest. The two-argument
 * reads throw ExceptionsDMP, while the three-argument read returns the supplied default. Values
 * may themselves be Entite objects, and ToString writes them recursively with deeper indentation.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using LibDMP.Trace_Exception;

namespace LibDMP.Tools
{
    //..........................................................
    //..........................................................
    public class Entite
    {
        // Les clés sont indifférentes à la casse pour permettre la généricité du code.
        protected Dictionary<string, object> m_MapProps;

        //******************************************************
        //******************************************************
        public virtual object GetProp(string Cle)
        {
            // Lower-casing every key on both read and write is what makes lookups
            // case-insensitive.
            Cle = Cle.ToLower();
            object O;
            // A missing key throws PROP_INCONNUE, while a key stored with a null value returns
            // null.
            if (!m_MapProps.TryGetValue(Cle, out O)) throw new ExceptionsDMP(CodeErreurDMP.PROP_INCONNUE, "Propriete " + Cle + " inexistante.");
            return O;
        }
        //******************************************************
        //******************************************************
        public virtual T GetProp<T>(string Cle)
        {
            Cle = Cle.ToLower();
            T Propriete;
            // Going through GetProp makes a missing key fail as PROP_INCONNUE rather than
            // PROP_INVALIDE.
            object O = GetProp(Cle);
            try
            {
                if (O != null && O.GetType() == typeof(Entite) && typeof(T) != typeof(Entite))
                   O = Marshal.GetIUnknownForObject(O).ToString();
                // Enum.Parse takes either a member name or numeric text, so "10" read as
                // CodeProfession gives MEDECIN. A null value fails here and is reported as
                // PROP_INVALIDE.
                if (typeof(T).IsEnum)
                    Propriete = (T)Enum.Parse(typeof(T), O.ToString());
                else
                    Propriete = (T)Convert.ChangeType(O, typeof(T));
            }
            catch (Exception E)
            {
                // Any failed conversion is rethrown as PROP_INVALIDE with the original exception
                // text appended.
                throw new ExceptionsDMP(CodeErreurDMP.PROP_INVALIDE, "Propriete " + Cle + " invalide. " + E);
            }
            return Propriete;
        }
        //******************************************************
        //******************************************************
        public virtual T GetProp<T>(string Cle, T DefVal)
        {
            Cle = Cle.ToLower();
            T Propriete;
            object O;
            // A missing key and a failed conversion both return DefVal, so callers cannot tell
            // them apart; "abc" read as short with default -1 gives -1.
            if (!m_MapProps.TryGetValue(Cle, out O)) return DefVal;
            try
            {
                if (O != null && O.GetType() == typeof(Entite) && typeof(T) != typeof(Entite))
                    O = Marshal.GetIUnknownForObject(O).ToString();
                if (typeof(T).IsEnum)
                    Propriete = (T)Enum.Parse(typeof(T), O.ToString());
                else
                    Propriete = (T)Convert.ChangeType(O, typeof(T));
            }
            catch (Exception)
            {
                return DefVal;
            }
            return Propriete;
        }
        //******************************************************
        //******************************************************
        public virtual void SetProp(string Cle, object Val)
        {
            Cle = Cle.ToLower();
            // An existing key is removed first, so Add never throws and the new value replaces the
            // old one.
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
                // Keys are joined with ';' and the trailing separator is dropped, for example
                // "nir;nom". An empty map gives an empty string.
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
        public virtual object this[string Cle]
        {
            // Reading a missing key throws PROP_INCONNUE, while writing creates or replaces the
            // entry.
            get
            {
                return GetProp(Cle);
            }
            set
            {
                SetProp(Cle, value);
            }
        }
        //******************************************************
        //******************************************************
        public bool Contient(string Cle)
        {
            return m_MapProps.ContainsKey(Cle.ToLower());
        }

        //******************************************************
        //******************************************************
        public override string ToString()
        {
            StringBuilder O = new StringBuilder();
            Ecrire(this, O, 2);
            return O.ToString();
        }
        //**************************************************************************
        //**************************************************************************
        public static void LibererEntite(Entite Handle, bool Recursif = true)
        {
            if (Handle != null)
            {
                if (Recursif)
                {
                    // On libere récursivement toutes les sous_entites qui sont incluses
                    foreach (object Obj in Handle.Map.Values)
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
            m_MapProps = new Dictionary<string, object>();
        }

        //******************************************************
        //******************************************************
        public Dictionary<string, object> Map
        {
            // Gives the live dictionary; keys added straight through it skip the lower-casing the
            // other members rely on.
            get { return m_MapProps; }
        }

        //******************************************************
        //******************************************************
        void Ecrire(Entite Ent, StringBuilder Sb, int Niveau)
        {
            // Each entry goes on its own line, indented by Utils.Indent(Niveau). ToString starts
            // at level 2, and a nested Entite is written below its key one level deeper.
            foreach (KeyValuePair<string, object> Item in Ent.m_MapProps)
            {
                if (Item.Value == null)
                    Sb.AppendFormat("{0}# {1} => null\n", Utils.Indent(Niveau), Item.Key);
                else if (Item.Value.GetType() == typeof(Entite))
                {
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
