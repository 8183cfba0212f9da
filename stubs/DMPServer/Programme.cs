// Stands in for the national DMP web services (patients, habilitations, patientsSpecific, registry
// and repository under /si-dmp-server/v2/services/), which can't be had here. A console program
// listening on 127.0.0.1 at the port given: it reads the SOAP 1.2 messages LibDMP's proxies write,
// with the VIHF token of their wsse:Security header, keeps records, authorisations, patient
// accesses and documents in memory, and answers in the services' own messages, written with the
// proxies' own types. Refusals are the services' error answers, not SOAP faults.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace DMPServer
{
    public static class Programme
    {
        public const string NS_SOAP12 = "http://www.w3.org/2003/05/soap-envelope";
        public const string CHEMIN_SERVICES = "/si-dmp-server/v2/services/";

        /// <summary>
        /// DMPServer.exe PORT: serves until standard input closes or the process is killed.
        /// </summary>
        public static int Main(string[] args)
        {
            int Port;
            if (args.Length != 1 || !int.TryParse(args[0], out Port))
            {
                Console.Error.WriteLine("usage: mono DMPServer.exe PORT");
                return 2;
            }
            HttpListener Ecoute = new HttpListener();
            Ecoute.Prefixes.Add("http://127.0.0.1:" + Port + CHEMIN_SERVICES);
            Ecoute.Start();
            Services Services = new Services();
            Thread Boucle = new Thread(() => Servir(Ecoute, Services));
            Boucle.IsBackground = true;
            Boucle.Start();
            Console.WriteLine("DMPServer listening on " + Port);
            Console.Out.Flush();
            while (Console.In.ReadLine() != null)
            {
            }
            Ecoute.Close();
            return 0;
        }

        /// <summary>
        /// One request at a time, so the stores need no lock.
        /// </summary>
        private static void Servir(HttpListener Ecoute, Services Services)
        {
            while (true)
            {
                HttpListenerContext Contexte;
                try
                {
                    Contexte = Ecoute.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Repondre(Contexte, Services);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e.GetBaseException().Message);
                    try { Contexte.Response.Abort(); } catch (Exception) { }
                }
            }
        }

        private static void Repondre(HttpListenerContext Contexte, Services Services)
        {
            XmlDocument Requete = new XmlDocument();
            Requete.XmlResolver = null;
            using (Stream Flux = Contexte.Request.InputStream)
                Requete.Load(Flux);

            string Service = Contexte.Request.Url.AbsolutePath.TrimEnd('/');
            Service = Service.Substring(Service.LastIndexOf('/') + 1);
            XmlElement Entete = Enfant(Requete.DocumentElement, "Header");
            XmlElement Corps = Enfant(Enfant(Requete.DocumentElement, "Body"), null);

            Reponse Reponse = null;
            string Faute = "Opération inconnue du service " + Service;
            try
            {
                if (Corps != null)
                    Reponse = Services.Traiter(Service, Corps, Jeton.Lire(Entete));
            }
            catch (Exception e)
            {
                // A message the service cannot read at all: a fault, as any SOAP server gives.
                Faute = "Message illisible : " + e.Message + " " + e.GetBaseException().Message;
                Reponse = null;
            }

            byte[] Octets = Enveloppe(Reponse, Faute);
            Contexte.Response.StatusCode = Reponse != null ? 200 : 500;
            Contexte.Response.ContentType = "application/soap+xml; charset=utf-8";
            Contexte.Response.ContentLength64 = Octets.Length;
            Contexte.Response.OutputStream.Write(Octets, 0, Octets.Length);
            Contexte.Response.Close();
        }

        /// <summary>
        /// The SOAP 1.2 envelope of an answer (empty header), or of a fault when there is none.
        /// </summary>
        private static byte[] Enveloppe(Reponse Reponse, string Faute)
        {
            MemoryStream Tampon = new MemoryStream();
            XmlWriterSettings Reglages = new XmlWriterSettings { Encoding = new UTF8Encoding(false) };
            using (XmlWriter Ecrivain = XmlWriter.Create(Tampon, Reglages))
            {
                Ecrivain.WriteStartDocument();
                Ecrivain.WriteStartElement("soap", "Envelope", NS_SOAP12);
                Ecrivain.WriteStartElement("soap", "Header", NS_SOAP12);
                Ecrivain.WriteEndElement();
                Ecrivain.WriteStartElement("soap", "Body", NS_SOAP12);
                if (Reponse != null)
                    Serialiseur(Reponse.Valeur.GetType(), Reponse.Nom, Reponse.Ns).Serialize(Ecrivain, Reponse.Valeur);
                else
                {
                    Ecrivain.WriteStartElement("soap", "Fault", NS_SOAP12);
                    Ecrivain.WriteStartElement("soap", "Code", NS_SOAP12);
                    Ecrivain.WriteElementString("soap", "Value", NS_SOAP12, "soap:Receiver");
                    Ecrivain.WriteEndElement();
                    Ecrivain.WriteStartElement("soap", "Reason", NS_SOAP12);
                    Ecrivain.WriteStartElement("soap", "Text", NS_SOAP12);
                    Ecrivain.WriteAttributeString("xml", "lang", null, "fr");
                    Ecrivain.WriteString(Faute);
                    Ecrivain.WriteEndElement();
                    Ecrivain.WriteEndElement();
                    Ecrivain.WriteEndElement();
                }
                Ecrivain.WriteEndElement();
                Ecrivain.WriteEndElement();
            }
            return Tampon.ToArray();
        }

        private static readonly Dictionary<string, XmlSerializer> Serialiseurs = new Dictionary<string, XmlSerializer>();

        /// <summary>
        /// The serializer of a message type under the element name the proxy reads or writes.
        /// </summary>
        public static XmlSerializer Serialiseur(Type Type, string Nom, string Ns)
        {
            string Cle = Type.AssemblyQualifiedName + "|" + Ns + "|" + Nom;
            XmlSerializer S;
            if (!Serialiseurs.TryGetValue(Cle, out S))
                Serialiseurs[Cle] = S = new XmlSerializer(Type, new XmlRootAttribute(Nom) { Namespace = Ns });
            return S;
        }

        /// <summary>
        /// Reads a request element with the proxy type it was written from.
        /// </summary>
        public static T Lire<T>(XmlElement Element)
        {
            // The client marks with xsi:type a derived type written where its base is declared
            // (a PN or an ON for an EN, PRPA_MT201302UV02.Patient.statusCode for a CS), which
            // Mono's serializer does not read back. No HL7 request declares an abstract type
            // where xsi:type would be needed, and these derived types add nothing to their base:
            // they are read as their base.
            if (Element.NamespaceURI == Services.NS_HL7)
            {
                foreach (XmlElement e in Element.GetElementsByTagName("*").OfType<XmlElement>().ToArray())
                    e.RemoveAttribute("type", XmlSchema.InstanceNamespace);
            }
            return (T)Serialiseur(typeof(T), Element.LocalName, Element.NamespaceURI).Deserialize(new XmlNodeReader(Element));
        }

        /// <summary>
        /// The first child element of that local name (any name when null).
        /// </summary>
        public static XmlElement Enfant(XmlElement Parent, string Nom)
        {
            if (Parent == null)
                return null;
            return Parent.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => Nom == null || e.LocalName == Nom);
        }

        /// <summary>
        /// The text of a child element of a wrapped request, null when absent.
        /// </summary>
        public static string Texte(XmlElement Parent, string Nom)
        {
            XmlElement e = Enfant(Parent, Nom);
            return e == null ? null : e.InnerText.Trim();
        }
    }

    /// <summary>
    /// An answer: the object and the element name the proxy reads it under.
    /// </summary>
    public class Reponse
    {
        public object Valeur;
        public string Nom;
        public string Ns;

        public Reponse(object Valeur, string Nom, string Ns)
        {
            this.Valeur = Valeur;
            this.Nom = Nom;
            this.Ns = Ns;
        }

        /// <summary>
        /// The answer of a wrapped operation: OperationResponse holding the unqualified "return".
        /// </summary>
        public static Reponse Enveloppee<T>(T Valeur, string Operation, string Ns)
        {
            return new Reponse(new Retour<T> { Valeur = Valeur }, Operation + "Response", Ns);
        }
    }

    public class Retour<T>
    {
        [XmlElement("return", Form = XmlSchemaForm.Unqualified)] public T Valeur;
    }

    /// <summary>
    /// A refusal: the error code and text the service gives back.
    /// </summary>
    public class Refus
    {
        public string Code;
        public string Texte;

        public Refus(string Code, string Texte)
        {
            this.Code = Code;
            this.Texte = Texte;
        }
    }
}
