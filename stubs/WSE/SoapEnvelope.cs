// Stand-in for Microsoft.Web.Services3.SoapEnvelope (WSE 3.0): the SOAP message a filter sees and
// may alter, as an XML document.
using System.Xml;

namespace Microsoft.Web.Services3
{
    public class SoapEnvelope : XmlDocument
    {
        public SoapEnvelope()
        {
            PreserveWhitespace = true;
        }
    }
}
