using System;
using System.Collections.Generic;
using System.Text;

namespace LibEntite.Tools
{
    /// <summary>
    /// Property bag shared by LibAtHome and LibPDF, the same as LibDMP's Entite: keys are stored
    /// lower-cased, so "Nom" and "nom" name the same entry.
    /// </summary>
    public class Entite
    {
        protected Dictionary<string, object> m_MapProps;

        public Entite()
        {
            m_MapProps = new Dictionary<string, object>();
        }

        public virtual object GetProp(string Cle)
        {
            Cle = Cle.ToLower();
            object O;
            if (!m_MapProps.TryGetValue(Cle, out O)) throw new ExceptionEntite("Propriete " + Cle + " inexistante.");
            return O;
        }

        public virtual T GetProp<T>(string Cle)
        {
            object O = GetProp(Cle);
            try
            {
                return Convertir<T>(O);
            }
            catch (Exception E)
            {
                throw new ExceptionEntite("Propriete " + Cle.ToLower() + " invalide. " + E.Message);
            }
        }

        /// <summary>
        /// A missing key or a failed conversion both give DefVal and never throw.
        /// </summary>
        public virtual T GetProp<T>(string Cle, T DefVal)
        {
            object O;
            if (!m_MapProps.TryGetValue(Cle.ToLower(), out O)) return DefVal;
            try
            {
                return Convertir<T>(O);
            }
            catch (Exception)
            {
                return DefVal;
            }
        }

        // Enums are parsed from the text form, so both a member's name and its number are accepted.
        static T Convertir<T>(object O)
        {
            if (typeof(T).IsEnum)
                return (T)Enum.Parse(typeof(T), O.ToString());
            return (T)Convert.ChangeType(O, typeof(T));
        }

        public virtual void SetProp(string Cle, object Val)
        {
            m_MapProps[Cle.ToLower()] = Val;
        }

        public virtual object this[string Cle]
        {
            get { return GetProp(Cle); }
            set { SetProp(Cle, value); }
        }

        public bool Contient(string Cle)
        {
            return m_MapProps.ContainsKey(Cle.ToLower());
        }

        /// <summary>
        /// The keys separated by ';'; an empty bag gives "".
        /// </summary>
        public string ListeProprietes
        {
            get { return string.Join(";", m_MapProps.Keys); }
        }

        public override string ToString()
        {
            StringBuilder O = new StringBuilder();
            Ecrire(this, O, 2);
            return O.ToString();
        }

        static void Ecrire(Entite Ent, StringBuilder Sb, int Niveau)
        {
            string Indent = "".PadLeft(Niveau, '\t');
            foreach (KeyValuePair<string, object> Item in Ent.m_MapProps)
            {
                if (Item.Value == null)
                    Sb.AppendFormat("{0}# {1} => null\n", Indent, Item.Key);
                else if (Item.Value is Entite)
                {
                    Sb.AppendFormat("{0}# {1} =>\n", Indent, Item.Key);
                    Ecrire((Entite)Item.Value, Sb, Niveau + 1);
                }
                else
                    Sb.AppendFormat("{0}# {1} = {2}\n", Indent, Item.Key, Item.Value);
            }
        }
    }

    /// <summary>
    /// A property that is missing from the bag, or that does not convert to the type asked for.
    /// </summary>
    public class ExceptionEntite : ApplicationException
    {
        public ExceptionEntite(string Message) : base(Message) { }
    }
}
