// Stands in for Microsoft.Xades (XAdES signed XML), which no registry serves: only the members
// LibDMP calls. The signing itself is the framework's SignedXml.
using System.Security.Cryptography.Xml;
using System.Xml;

namespace Microsoft.Xades
{
    public class XadesSignedXml : SignedXml
    {
        public XadesSignedXml()
            : base()
        {
        }

        public XadesSignedXml(XmlElement signatureElement)
            : base(signatureElement)
        {
        }

        public XadesSignedXml(XmlDocument signatureDocument)
            : base(signatureDocument)
        {
        }
    }
}
