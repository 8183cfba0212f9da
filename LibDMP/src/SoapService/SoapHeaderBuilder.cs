using System.Web.Services.Protocols;
using System.Xml;

namespace LibDMP.SoapService
{
    /// <summary>
    /// Builds the SOAP headers of every DMP request: the WS-Addressing action and the
    /// WS-Security header carrying the VIHF token.
    /// </summary>
    public static class SoapHeaderBuilder
    {
        private const string NS_WSA = "http://www.w3.org/2005/08/addressing";
        private const string NS_WSSE = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";

        public static SoapUnknownHeader[] CreateHeader(string urn, VIHF.VIHF vihf)
        {
            XmlDocument Doc = new XmlDocument();

            XmlElement Action = Doc.CreateElement("wsa", "Action", NS_WSA);
            Action.InnerText = urn;

            XmlElement Security = Doc.CreateElement("wsse", "Security", NS_WSSE);
            Security.AppendChild(Doc.ImportNode(vihf.GetVIHFXmlElement(), true));

            return new SoapUnknownHeader[]
            {
                new SoapUnknownHeader { Element = Action },
                new SoapUnknownHeader { Element = Security }
            };
        }
    }
}
