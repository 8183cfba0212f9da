// Stand-in for Microsoft.Web.Services3.WebServicesClientProtocol (WSE 3.0): a SOAP client protocol
// whose policy puts filters on the exchange. The request envelope is built in memory, handed to
// each assertion's client output filter, then sent; the answer is read in full and handed to each
// client input filter before the proxy deserializes it.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web.Services.Protocols;
using System.Xml;
using Microsoft.Web.Services3.Design;

namespace Microsoft.Web.Services3
{
    public class WebServicesClientProtocol : SoapHttpClientProtocol
    {
        private Policy politique;

        /// <summary>
        /// Only a Policy object can be set here; WSE 3.0 also offers an overload that takes the
        /// name of a policy from the configuration file, which this stub lacks.
        /// </summary>
        public void SetPolicy(Policy policy)
        {
            politique = policy;
        }

        private List<SoapFilter> Filtres(bool sortie)
        {
            List<SoapFilter> filtres = new List<SoapFilter>();
            if (politique == null)
                return filtres;
            FilterCreationContext contexte = new FilterCreationContext();
            foreach (PolicyAssertion assertion in politique.Assertions)
            {
                SoapFilter filtre = sortie ? assertion.CreateClientOutputFilter(contexte) : assertion.CreateClientInputFilter(contexte);
                if (filtre != null)
                    filtres.Add(filtre);
            }
            return filtres;
        }

        private static void Appliquer(List<SoapFilter> filtres, SoapEnvelope enveloppe)
        {
            foreach (SoapFilter filtre in filtres)
                filtre.ProcessMessage(enveloppe);
        }

        protected override XmlWriter GetWriterForMessage(SoapClientMessage message, int bufferSize)
        {
            List<SoapFilter> filtres = Filtres(true);
            if (filtres.Count == 0)
                return base.GetWriterForMessage(message, bufferSize);
            return new EcritureEnveloppe(message.Stream, filtres);
        }

        protected override XmlReader GetReaderForMessage(SoapClientMessage message, int bufferSize)
        {
            XmlReader lecteur = base.GetReaderForMessage(message, bufferSize);
            List<SoapFilter> filtres = Filtres(false);
            if (filtres.Count == 0)
                return lecteur;
            SoapEnvelope enveloppe = new SoapEnvelope();
            enveloppe.Load(lecteur);
            Appliquer(filtres, enveloppe);
            XmlTextReader reponse = new XmlTextReader(new StringReader(enveloppe.OuterXml));
            reponse.DtdProcessing = DtdProcessing.Prohibit;
            reponse.Normalization = true;
            reponse.XmlResolver = null;
            return reponse;
        }

        /// <summary>
        /// Writes the request into memory; once its root element is closed and flushed, the
        /// filters see it and the result goes to the request stream.
        /// </summary>
        private class EcritureEnveloppe : XmlTextWriter
        {
            private readonly MemoryStream tampon;
            private readonly Stream destination;
            private readonly List<SoapFilter> filtres;
            private int profondeur;
            private bool commence;
            private bool envoye;

            public EcritureEnveloppe(Stream destination, List<SoapFilter> filtres)
                : this(new MemoryStream(), destination, filtres)
            {
            }

            private EcritureEnveloppe(MemoryStream tampon, Stream destination, List<SoapFilter> filtres)
                : base(tampon, new UTF8Encoding(false))
            {
                this.tampon = tampon;
                this.destination = destination;
                this.filtres = filtres;
            }

            public override void WriteStartElement(string prefix, string localName, string ns)
            {
                base.WriteStartElement(prefix, localName, ns);
                profondeur++;
                commence = true;
            }

            public override void WriteEndElement()
            {
                base.WriteEndElement();
                profondeur--;
            }

            public override void WriteFullEndElement()
            {
                base.WriteFullEndElement();
                profondeur--;
            }

            public override void Flush()
            {
                base.Flush();
                if (!commence || profondeur > 0 || envoye)
                    return;
                envoye = true;
                SoapEnvelope enveloppe = new SoapEnvelope();
                enveloppe.Load(new MemoryStream(tampon.ToArray()));
                Appliquer(filtres, enveloppe);
                XmlTextWriter sortie = new XmlTextWriter(destination, new UTF8Encoding(false));
                enveloppe.Save(sortie);
                sortie.Flush();
            }
        }
    }
}
